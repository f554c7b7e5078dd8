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
        eBitDepth8,
        eBitDepth9,
        eBitDepth10,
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
