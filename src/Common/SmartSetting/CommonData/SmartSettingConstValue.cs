/*
 * Holds smart-setting state in a singleton. NextStepParam does not store the chip type; it derives
 * it on each read from CommonConstValue's current receiver card.
 */
using Nova.DMLayer.Common;
using Nova.DMLayer.Object;
using Nova.DMLayer.Object.ScanBoard;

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
        /// <summary>
        /// 当前接收卡第一个模组的芯片类型，没有接收卡时为Unknown
        /// </summary>
        public ModuleChipType ChipType
        {
            get
            {
                ReceiverCard card = CommonConstValue.Instance.ReceiverCardInstance;
                // Each get reads ModuleInfos[0], so the card needs at least one module. The int
                // DriverChipType is cast to ModuleChipType without any range check.
                return card == null ? ModuleChipType.Unknown : (ModuleChipType)card.ConstData.CabinetConstructionInfo.ModuleInfos[0].DriverChipType;
            }
        }
    }
}
