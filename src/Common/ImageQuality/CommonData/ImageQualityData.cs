/*
 * Data classes that ImageQuiltyHelper fills from each mode's JSON. CollectModelParent and
 * ImageEngineCollectInfo come from the same mode object, and ModelCommonParam comes from its
 * nested section. ColorGamutInfo carries the two gamuts that ColorManagerCoefConvert turns into a
 * matrix. Property initialisers stay in effect when a JSON field is absent.
 */
namespace Common.ImageQuality.CommonData
{
    /// <summary>
    /// 模组通用参数
    /// </summary>
    public class ModelCommonParam
    {
        /// <summary>
        /// 低灰系数档位
        /// </summary>
        public int GrayCoefficient { get; set; } = 2;

        /// <summary>
        /// 低灰补偿数
        /// </summary>
        public int GrayNumber { get; set; }

        public bool IsCheckAirspace { get; set; }

        public bool PhaseJitter { get; set; }
    }

    /// <summary>
    /// 采集模式
    /// </summary>
    public class CollectModelParent
    {
        /// <summary>
        /// 模式名
        /// </summary>
        public string ModeName { get; set; }

        /// <summary>
        /// 采集频率
        /// </summary>
        public float CollectHz { get; set; }
    }

    /// <summary>
    /// 图像引擎采集信息
    /// </summary>
    public class ImageEngineCollectInfo
    {
        /// <summary>
        /// Initialised so that a mode without this section still gets bit width 6 and depth 18.
        /// </summary>
        public ImageQualityConfig ImageQualityConfig { get; set; } = new ImageQualityConfig();

        /// <summary>
        /// Has no initialiser, so it is null when the JSON lacks it, and ColorManagerCoefConvert
        /// reads both gamuts from it.
        /// </summary>
        public ColorGamutInfo ColorGamutInfo { get; set; }
    }

    /// <summary>
    /// 图像质量配置
    /// </summary>
    public class ImageQualityConfig
    {
        /// <summary>
        /// Default 6 when the JSON omits it.
        /// </summary>
        public int SelectBitWide { get; set; } = 6;

        /// <summary>
        /// Default 18 when the JSON omits it.
        /// </summary>
        public int SelectBitDepth { get; set; } = 18;

        public bool IsCheckStartGrayLevel { get; set; }

        public int SelectGrayLevelR { get; set; }

        public int SelectGrayLevelG { get; set; }

        public int SelectGrayLevelB { get; set; }

        public bool IsOGrayscale { get; set; }

        public bool IsO22bit { get; set; }

        public bool Is18Bit { get; set; }
    }

    /// <summary>
    /// 色域信息
    /// </summary>
    public class ColorGamutInfo
    {
        /// <summary>
        /// 目标色域
        /// </summary>
        public ColorGamut TargetColorGamnut { get; set; }

        /// <summary>
        /// LED色域
        /// </summary>
        public ColorGamut LEDColorGamnut { get; set; }
    }

    /// <summary>
    /// 色域：红、绿、蓝和白点的xy色坐标
    /// </summary>
    public class ColorGamut
    {
        /// <summary>
        /// CIE xy coordinates. Each Y value is a divisor in RgbToXyz, so a zero there gives
        /// infinite or NaN coefficients.
        /// </summary>
        public double RedX { get; set; }

        public double RedY { get; set; }

        public double GreenX { get; set; }

        public double GreenY { get; set; }

        public double BlueX { get; set; }

        public double BlueY { get; set; }

        public double WhiteX { get; set; }

        public double WhiteY { get; set; }
    }
}
