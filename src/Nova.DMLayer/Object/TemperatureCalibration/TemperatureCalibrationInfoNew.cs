/*
 * Stores the newer temperature calibration: a zip-packed correction table, a success flag, a blend
 * mode and many integer inputs, with cabinet inputs kept in a separate CorrectionParm. Many input
 * names appear in both classes, such as heat balance, luminance loss, temperature change rate,
 * scale ratio and the statistics bit widths. Nothing here links the two copies, so a value must be
 * set on the object its reader uses.
 */
namespace Nova.DMLayer.Object.TemperatureCalibration
{
    /// <summary>
    /// 温度校正（新）
    /// </summary>
    public class TemperatureCalibrationInfoNew
    {
        /// <summary>
        /// 是否计算成功
        /// </summary>
        public bool CalcSuccess { get; set; }

        public bool IsSwitch { get; set; }

        /// <summary>
        /// 校正表zip数据
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// 融合方式：0普通，1折线降温，2两段融合
        /// </summary>
        public int BlendMode { get; set; }

        /// <summary>
        /// The documented blend modes are 0, 1 and 2, but the int property accepts any value
        /// without a check.
        /// </summary>
        public bool IsPullRod { get; set; }

        public byte ThermaCalBlendPara { get; set; }

        /// <summary>
        /// correctionParm starts created, and its InDivisionLutRdData is an empty array rather than
        /// null, so its Length can be read at once.
        /// </summary>
        public CorrectionParm correctionParm { get; set; } = new CorrectionParm();

        /// <summary>
        /// Every In* value is a raw int that starts at 0; no units or scales are defined here.
        /// </summary>
        public int InAplVarMin { get; set; }

        public int InCfgFixedTbase { get; set; }

        public int InDeltaTempPara { get; set; }

        public int InHeatBalanceParaB { get; set; }

        public int InHeatBalanceParaG { get; set; }

        public int InHeatBalanceParaR { get; set; }

        public int InHeatBalanceTempBase { get; set; }

        public int InLumColorCompCoefDataB { get; set; }

        public int InLumColorCompCoefDataG { get; set; }

        /// <summary>
        /// Per-colour inputs are separate R, G and B properties rather than arrays, so code
        /// covering all channels must name each one.
        /// </summary>
        public int InLumColorCompCoefDataR { get; set; }

        public int InLumLossRatioByTempB { get; set; }

        public int InLumLossRatioByTempG { get; set; }

        public int InLumLossRatioByTempR { get; set; }

        /// <summary>
        /// These use an underscore, InLumLossRatio_R, while CorrectionParm spells the same set
        /// InLumLossRatioR, so a copy that matches names will not pair them.
        /// </summary>
        public int InLumLossRatio_B { get; set; }

        public int InLumLossRatio_G { get; set; }

        public int InLumLossRatio_R { get; set; }

        public int InMaxDiff { get; set; }

        public int InScaleRatio { get; set; }

        public int InStaHeightBit { get; set; }

        public int InStaWidthBit { get; set; }

        /// <summary>
        /// InTempChangeRate0 to 3 are four numbered slots kept beside InTempChangeRateBitbase and
        /// InTempChangeRatePoit.
        /// </summary>
        public int InTempChangeRate0 { get; set; }

        public int InTempChangeRate1 { get; set; }

        public int InTempChangeRate2 { get; set; }

        public int InTempChangeRate3 { get; set; }

        public int InTempChangeRateBitbase { get; set; }

        public int InTempChangeRatePoit { get; set; }

        /// <summary>
        /// InTempIncManualSet exists only in this class, while CorrectionParm alone has the InAmb*,
        /// InHeatBalanceCabinetTmp, InHeatBalanceRecTemp and InCorrectPara* inputs.
        /// </summary>
        public int InTempIncManualSet { get; set; }
    }

    /// <summary>
    /// 箱体校正参数
    /// </summary>
    public class CorrectionParm
    {
        /// <summary>
        /// IsCabinetCorrect and IsCabinetCorrect3_1FromFile are independent flags; nothing here
        /// stops both being true.
        /// </summary>
        public bool IsCabinetCorrect { get; set; }

        public bool IsCabinetCorrect3_1FromFile { get; set; }

        /// <summary>
        /// 温度预测数据
        /// </summary>
        public int[] InDivisionLutRdData { get; set; } = new int[0];

        public int InAmbLossRatio { get; set; }

        public int InAmbTemp { get; set; }

        public int InAmbTempCompCoefDataB { get; set; }

        public int InAmbTempCompCoefDataG { get; set; }

        public int InAmbTempCompCoefDataR { get; set; }

        /// <summary>
        /// This and the other inputs shared with TemperatureCalibrationInfoNew are separate
        /// storage, so changing one copy leaves the other unchanged.
        /// </summary>
        public int InCfgFixedTbase { get; set; }

        public int InCorrectParaB { get; set; }

        public int InCorrectParaG { get; set; }

        public int InCorrectParaR { get; set; }

        public int InDeltaTempPara { get; set; }

        public int InHeatBalanceCabinetTmp { get; set; }

        public int InHeatBalanceParaB { get; set; }

        public int InHeatBalanceParaG { get; set; }

        public int InHeatBalanceParaR { get; set; }

        public int InHeatBalanceRecTemp { get; set; }

        public int InHeatBalanceTempBase { get; set; }

        public int InLumColorCompCoefDataB { get; set; }

        public int InLumColorCompCoefDataG { get; set; }

        public int InLumColorCompCoefDataR { get; set; }

        public int InLumLossRatioB { get; set; }

        public int InLumLossRatioByTempB { get; set; }

        public int InLumLossRatioByTempG { get; set; }

        public int InLumLossRatioByTempR { get; set; }

        public int InLumLossRatioG { get; set; }

        public int InLumLossRatioR { get; set; }

        public int InScaleRatio { get; set; }

        public int InStaHeightBit { get; set; }

        public int InStaWidthBit { get; set; }

        public int InTempChangeRate0 { get; set; }

        public int InTempChangeRate1 { get; set; }

        public int InTempChangeRate2 { get; set; }

        public int InTempChangeRate3 { get; set; }

        public int InTempChangeRateBitbase { get; set; }

        public int InTempChangeRatePoit { get; set; }
    }
}
