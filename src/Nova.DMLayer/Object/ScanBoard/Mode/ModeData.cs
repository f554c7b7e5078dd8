/*
 * Shapes the data for sending modes to receiver cards: GroupData pairs a start address with a byte
 * block, AllScanBoardObjectSendParam collects such blocks plus RAM tables indexed by position, and
 * Function marks one program feature by byte name, bit and enable flag.
 */
using System.Collections.Generic;

namespace Nova.DMLayer.Object.ScanBoard.Mode
{
    /// <summary>
    /// 组数据
    /// </summary>
    public class GroupData
    {
        /// <summary>
        /// 起始地址
        /// </summary>
        public uint Address { get; set; }

        public byte[] Data { get; set; }
    }

    /// <summary>
    /// 大发送的全部数据
    /// </summary>
    public class AllScanBoardObjectSendParam
    {
        public List<GroupData> GroupDataList { get; set; } = new List<GroupData>();

        /// <summary>
        /// RAM表，按编号
        /// </summary>
        public List<byte[]> RamTable { get; set; } = new List<byte[]>();
    }

    /// <summary>
    /// 程序功能位
    /// </summary>
    public class Function
    {
        public string Byte { get; set; }

        public int Bit { get; set; }

        public bool Enable { get; set; }
    }
}
