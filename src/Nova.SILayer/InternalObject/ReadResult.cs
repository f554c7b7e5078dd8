using ProtocalLibComomon;

namespace Nova.SILayer.InternalObject
{
    /// <summary>
    /// 读数据结果
    /// </summary>
    public class ReadResult
    {
        /// <summary>
        /// 状态
        /// </summary>
        public PackageResult State { get; set; }

        /// <summary>
        /// 读到的数据
        /// </summary>
        public byte[] Data { get; set; }
    }
}
