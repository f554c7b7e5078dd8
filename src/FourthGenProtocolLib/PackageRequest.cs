using ProtocalLibComomon;

namespace FourthGenProtocolLib
{
    /// <summary>
    /// 四代芯片数据包（TAG + 偏移）
    /// </summary>
    public class PackageRequest : IPackage
    {
        /// <summary>
        /// 数据
        /// </summary>
        public byte[] DataFour { get; set; } = new byte[0];

        /// <summary>
        /// TAG地址
        /// </summary>
        public uint TagAddr { get; set; }

        /// <summary>
        /// 偏移，-1为起始位置
        /// </summary>
        public int Offset { get; set; }

        /// <summary>
        /// 读取长度
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public int Type { get; set; }

        public int SleepTime { get; set; }

        public int Timeout { get; set; }

        public int AfterTimeout { get; set; }

        public int ScanBoardIndex { get; set; }
    }
}
