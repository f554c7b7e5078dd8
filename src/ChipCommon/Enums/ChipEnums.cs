namespace ChipCommon.Enums
{
    /// <summary>
    /// 传输状态
    /// </summary>
    public enum TransferState
    {
        FreqBefore,
        FreqAfter
    }

    /// <summary>
    /// 芯片厂家
    /// </summary>
    public enum ChipFactoryEnum
    {
        Other,
        ChengDu,
        WuHanALK
    }
}
