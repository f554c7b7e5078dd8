using Nova.DMLayer.Common;

namespace Common.SmartSetting.CommonData
{
    /// <summary>
    /// 智能设置常量
    /// </summary>
    public class SmartSettingConstValue
    {
        public static SmartSettingConstValue Instance
        {
            get { return Nova.SampleFrameWork.Common.NormalSingleton<SmartSettingConstValue>.Instance; }
        }

        /// <summary>
        /// 下一步参数
        /// </summary>
        public NextStepParam NextStepParamInstance { get; set; } = new NextStepParam();
    }

    /// <summary>
    /// 智能设置下一步参数
    /// </summary>
    public class NextStepParam
    {
        public ModuleChipType ChipType { get; set; }
    }
}
