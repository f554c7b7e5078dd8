namespace Common.Public.Enums
{
    /// <summary>
    /// 频率版本
    /// </summary>
    public enum FreVerionEnum
    {
        OldVersion,
        Freq1_0,
        MultiChipFreq1_0,
        MultiChipFreq_3,
        MultiChip_Other_Freq,
        VsFreqVersion3
    }

    /// <summary>
    /// Gamma表的源位深
    /// </summary>
    public enum SourceBitDepth
    {
        /// <summary>
        /// 256点
        /// </summary>
        eBitDepth8,

        /// <summary>
        /// 512点
        /// </summary>
        eBitDepth9,

        /// <summary>
        /// 1024点
        /// </summary>
        eBitDepth10,

        /// <summary>
        /// 256点，表宽多2位（与自定义Gamma表×4同一刻度）
        /// </summary>
        eBitDepth16A
    }

    /// <summary>
    /// 日志路径
    /// </summary>
    public enum PathEnum
    {
        Log,
        Etc
    }
}
