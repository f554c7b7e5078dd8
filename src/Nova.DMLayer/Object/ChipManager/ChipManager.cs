using System;
using Nova.DMLayer.Common;

namespace Nova.DMLayer.Object.ChipManager
{
    /// <summary>
    /// 芯片表
    /// </summary>
    public class ChipManager
    {
        public static ChipManager Instance
        {
            get { return Nova.SampleFrameWork.Common.NormalSingleton<ChipManager>.Instance; }
        }

        /// <summary>
        /// 按芯片类型取基本属性
        /// </summary>
        public ChipBaseProp GetChipBaseProp(ModuleChipType chipType)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 按芯片类型取Xbit数据
        /// </summary>
        public ChipXBitData GetChipXBitData(ModuleChipType chipType)
        {
            throw new NotImplementedException();
        }
    }
}
