namespace Commom.Helper
{
    /// <summary>
    /// 功能配置
    /// </summary>
    public static class FunctionConfigHelper
    {
        /// <summary>
        /// 控制参数
        /// </summary>
        public static ControlParamConfig ControlParam { get; set; } = new ControlParamConfig();
    }

    /// <summary>
    /// 控制参数配置
    /// </summary>
    public class ControlParamConfig
    {
        /// <summary>
        /// 是否启用过渡范围
        /// </summary>
        public bool IsTransitionRangeEnable { get; set; }
    }
}
