using System.Collections.Generic;

namespace Common.SmartSetting.Interface
{
    /// <summary>
    /// 智能设置步骤
    /// </summary>
    public interface IChipSmartSettingStepFactory
    {
        /// <summary>
        /// 进入赶点前的包
        /// </summary>
        List<T> GetPackagesEnterDistributePoint<T>();
    }
}
