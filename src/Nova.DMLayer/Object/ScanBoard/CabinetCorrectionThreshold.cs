/*
 * Holds cabinet correction threshold settings as flat values: gray-scale coefficients and
 * transitions for R, G, B and V, lower and upper Gamma thresholds each with its own enable flag,
 * and R, G, B integers. No ranges are checked here; every value starts at zero or false.
 */
namespace Nova.DMLayer.Object.ScanBoard
{
    /// <summary>
    /// 箱体校正阀值
    /// </summary>
    public class CabinetCorrectionThreshold
    {
        public bool Enable { get; set; }

        public float TotalGrayScaleCofeR { get; set; }

        public float TotalGrayScaleCofeG { get; set; }

        public float TotalGrayScaleCofeB { get; set; }

        public float TotalGrayScaleCofeV { get; set; }

        public int TransitionR { get; set; }

        public int TransitionG { get; set; }

        public int TransitionB { get; set; }

        public int TransitionV { get; set; }

        public int CabinetThresholdDownGamma { get; set; }

        public int CabinetThresholdUpGamma { get; set; }

        public bool CabinetThresholdDownEn { get; set; }

        public bool CabinetThresholdUpEn { get; set; }

        public int R { get; set; }

        public int G { get; set; }

        public int B { get; set; }
    }
}
