using System.Collections.Generic;
using ChipCommon.Enums;
using Nova.PDLayer.Plugins.ChipCommon;

namespace ChipCommon.Interfaces
{
    /// <summary>
    /// 芯片插件公共接口
    /// </summary>
    public interface IChipCommon
    {
        /// <summary>
        /// 解码芯片
        /// </summary>
        List<object> CodeChipList { get; }

        /// <summary>
        /// 选中的解码芯片下标
        /// </summary>
        int SelectIndex { get; }

        /// <summary>
        /// 插件信息
        /// </summary>
        ChipPluginInfo ChipPlugin { get; }

        /// <summary>
        /// 频率默认值
        /// </summary>
        List<FrequencyDefault> FrequencyDefaults { get; }

        /// <summary>
        /// 频率版本号
        /// </summary>
        double VsFreqVersion { get; }

        /// <summary>
        /// 初始化传输状态
        /// </summary>
        void InitParam(TransferState state);
    }
}
