namespace Nova.DMLayer.Common
{
    /// <summary>
    /// 模组芯片类型
    /// </summary>
    public enum ModuleChipType
    {
        Unknown = 0,
        Chip_Common = 1,
        Chip_MBI5756 = 0x25,
        ICN2038S = 0x40,
        ICND2038C = 0x41
    }

    /// <summary>
    /// 智能设置模式
    /// </summary>
    public enum SmartSetMode
    {
        Close,
        Open
    }

    /// <summary>
    /// OE极性
    /// </summary>
    public enum ModuleOEPolarityType
    {
        LOW,
        HIGH
    }

    /// <summary>
    /// 杀器件模式
    /// </summary>
    public enum KillMode
    {
        FaultKill,
        NormalKill,
        Nothing
    }

    /// <summary>
    /// 数据方向类型
    /// </summary>
    public enum ModuleDataDirectionType
    {
        BT656,
        Normal
    }
}
