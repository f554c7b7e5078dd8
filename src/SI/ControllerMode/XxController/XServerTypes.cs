namespace SI.ControllerMode.XxController
{
    /// <summary>
    /// 箱体显示参数
    /// </summary>
    public class XServerDisplayParams
    {
    }

    /// <summary>
    /// 屏体输出信息
    /// </summary>
    public class XServerScreenInfo
    {
    }
}
