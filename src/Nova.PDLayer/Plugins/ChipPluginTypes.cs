/*
 * Two small holders for chip plugins: frequency-version support, and default frequency values
 * given as a fixed value and a range maximum.
 */
using Common.Public.Enums;

namespace Nova.PDLayer.Plugins.ChipCommon
{
    /// <summary>
    /// 芯片插件信息
    /// </summary>
    public class ChipPluginInfo
    {
        public FreVerionEnum VsFreqVersion { get; set; }

        public bool IsSupportFrequency { get; set; }
    }

    /// <summary>
    /// 频率默认值
    /// </summary>
    public class FrequencyDefault
    {
        public float FixedValue { get; set; }

        public float RangeValueMax { get; set; }
    }
}
