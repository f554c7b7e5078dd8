namespace ProtocalLibComomon
{
    /// <summary>
    /// 数据包
    /// </summary>
    public interface IPackage
    {
        /// <summary>
        /// 发送前延时
        /// </summary>
        int SleepTime { get; set; }

        /// <summary>
        /// 超时时间
        /// </summary>
        int Timeout { get; set; }

        /// <summary>
        /// 发送成功后的延时
        /// </summary>
        int AfterTimeout { get; set; }

        /// <summary>
        /// 模组的下标索引
        /// </summary>
        int ScanBoardIndex { get; set; }
    }
}
