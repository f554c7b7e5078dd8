/*
 * Gives process-wide access, through the shared singleton, to one ReceiverCard that callers set
 * and read; it is null until assigned.
 */
using Nova.DMLayer.Object.ScanBoard;

namespace Nova.DMLayer.Object
{
    /// <summary>
    /// 公共常量，保存当前接收卡
    /// </summary>
    public class CommonConstValue
    {
        public static CommonConstValue Instance
        {
            get { return Nova.SampleFrameWork.Common.NormalSingleton<CommonConstValue>.Instance; }
        }

        /// <summary>
        /// 当前接收卡
        /// </summary>
        public ReceiverCard ReceiverCardInstance { get; set; }
    }
}
