/*
 * Holds one V3 receiver-card request: the data bytes, the 32-bit register address and timing
 * values the sending code can set. DataThree starts as an empty array, so it is not null unless
 * set to null.
 */
using ProtocalLibComomon;

namespace ThirdGenProtocolLib
{
    /// <summary>
    /// 三代接收卡数据包（32位寄存器地址）
    /// </summary>
    public class PackageRequestV3 : IPackage
    {
        /// <summary>
        /// 数据
        /// </summary>
        public byte[] DataThree { get; set; } = new byte[0];

        /// <summary>
        /// 寄存器地址
        /// </summary>
        public uint ScanboardAddr { get; set; }

        public int SleepTime { get; set; }

        public int Timeout { get; set; }

        public int AfterTimeout { get; set; }

        public int ScanBoardIndex { get; set; }

        /// <summary>
        /// 发送耗时（毫秒）
        /// </summary>
        public long SpendTime { get; set; }
    }
}
