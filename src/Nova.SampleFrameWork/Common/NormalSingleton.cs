/*
 * Gives one lazily created instance per type argument; every read of Instance takes a lock, so
 * concurrent first calls still create it only once.
 */
namespace Nova.SampleFrameWork.Common
{
    /// <summary>
    /// 单例，第一次使用时创建
    /// </summary>
    /// <typeparam name="T">类型</typeparam>
    public class NormalSingleton<T> where T : class, new()
    {
        private static readonly object locker = new object();
        private static T instance;

        public static T Instance
        {
            get
            {
                lock (locker)
                {
                    if (instance == null)
                    {
                        instance = new T();
                    }
                    return instance;
                }
            }
        }
    }
}
