/*
 * Plain property holders that ChipManager fills from the chip table: one for a chip's yes/no
 * capabilities, one for its Xbit byte settings.
 */
namespace Nova.DMLayer.Object.ChipManager
{
    /// <summary>
    /// 芯片基本属性
    /// </summary>
    public class ChipBaseProp
    {
        public bool SupportCbb { get; set; }

        public bool SupportP615 { get; set; }

        public bool SupportReset { get; set; }

        public bool IsLowGrayCorrection { get; set; }
    }

    /// <summary>
    /// 芯片Xbit数据
    /// </summary>
    public class ChipXBitData
    {
        public byte XbitWidth { get; set; }

        public byte XBitMode { get; set; }

        public byte XBitEn { get; set; }

        public byte XbitTwinkleOpti { get; set; }

        public byte XBitHighValidEn { get; set; }
    }
}
