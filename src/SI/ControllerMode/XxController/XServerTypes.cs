namespace SI.ControllerMode.XxController
{
    /// <summary>
    /// 箱体显示参数
    /// </summary>
    public class XServerDisplayParams
    {
        /// <summary>
        /// 接收卡ID
        /// </summary>
        public ulong ReceiverCardId { get; set; }

        /// <summary>
        /// Gamma值
        /// </summary>
        public float Gamma { get; set; }

        /// <summary>
        /// Gamma类型
        /// </summary>
        public int GammaType { get; set; }
    }

    /// <summary>
    /// 屏体输出信息
    /// </summary>
    public class XServerScreenInfo
    {
        /// <summary>
        /// 屏体ID
        /// </summary>
        public int ScreenId { get; set; }

        /// <summary>
        /// 输出宽度
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 输出高度
        /// </summary>
        public int Height { get; set; }
    }
}
