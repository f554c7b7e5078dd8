/*
 * Process-wide feature switches exposed through a NormalSingleton instance. Every flag starts
 * false until some caller sets it, so any check against a flag that was never set reads it as
 * unsupported.
 */
namespace Common.Params
{
    /// <summary>
    /// 功能开关
    /// </summary>
    public class ConstFunctionList
    {
        public static ConstFunctionList Instance
        {
            get { return Nova.SampleFrameWork.Common.NormalSingleton<ConstFunctionList>.Instance; }
        }

        public bool IsSupportScanCbb { get; set; }

        public bool IsSupportScanP615 { get; set; }

        public bool IsSupportHighBitDepth { get; set; }

        public bool IsSupportNew22bit { get; set; }

        public bool IsSupport18Bit { get; set; }

        public bool IsSupport18BitV2 { get; set; }

        public bool IsSupportSoftThreshold { get; set; }

        public bool DynamicCorrectionV2 { get; set; }

        public bool RestoreFactorySetting { get; set; }

        public bool IsBPDataGroupExtend { get; set; }
    }
}
