namespace Singleton
{
    /// <summary>
    /// 单例，与Nova.SampleFrameWork.Common.NormalSingleton为同一实例
    /// </summary>
    /// <typeparam name="T">类型</typeparam>
    public class NormalSingleton<T> : Nova.SampleFrameWork.Common.NormalSingleton<T> where T : class, new()
    {
    }
}
