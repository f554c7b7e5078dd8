/*
 * Shared send settings reached through a singleton: the data accessor that polling uses to read
 * registers, a gamma value defaulting to 2.8, and a cabinet flag defaulting to true. The accessor
 * can be swapped through its setter.
 */
using Nova.SILayer.HardwareWrapper;

namespace ScanBoardAccessor
{
    /// <summary>
    /// 发送参数
    /// </summary>
    public class SendScanBoardParameters
    {
        public static SendScanBoardParameters Instance
        {
            get { return Nova.SampleFrameWork.Common.NormalSingleton<SendScanBoardParameters>.Instance; }
        }

        /// <summary>
        /// 发送数据的函数
        /// </summary>
        public IDataAccessor Accessor { get; set; } = new DataAccessor();

        /// <summary>
        /// 当前Gamma值
        /// </summary>
        public float GammaValue { get; set; } = 2.8f;

        /// <summary>
        /// 是否在箱体中
        /// </summary>
        public bool HaveCabinet { get; set; } = true;
    }
}
