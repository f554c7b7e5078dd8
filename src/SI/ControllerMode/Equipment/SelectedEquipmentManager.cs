/*
 * Holds, through the process-wide singleton, which equipment is selected and how it is reached, so
 * every caller of Instance sees the same settings. The selected list starts empty rather than
 * null, but its setter can replace it.
 */
using System.Collections.Generic;
using Nova.SampleFrameWork.Common;

namespace SI.ControllerMode.Equipment
{
    /// <summary>
    /// 选中的设备
    /// </summary>
    public class SelectedEquipmentManager
    {
        public static SelectedEquipmentManager Instance
        {
            get { return NormalSingleton<SelectedEquipmentManager>.Instance; }
        }

        /// <summary>
        /// 选中的设备列表
        /// </summary>
        public List<AbstractEquipment> SelectedEquipmentList { get; set; } = new List<AbstractEquipment>();

        /// <summary>
        /// 选中设备的连接方式
        /// </summary>
        public EquipmentConnectionMode SelectedEquipmentConnectionMode { get; set; }

        /// <summary>
        /// 是否U服务
        /// </summary>
        public bool IsUServer { get; set; }

        /// <summary>
        /// 是否广播
        /// </summary>
        public bool IsBroadcast { get; set; }
    }
}
