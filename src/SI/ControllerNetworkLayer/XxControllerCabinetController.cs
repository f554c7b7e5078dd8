using System;
using System.Collections.Generic;

namespace SI.ControllerNetworkLayer
{
    /// <summary>
    /// 控制器箱体接口（HTTP）
    /// </summary>
    public class XxControllerCabinetController
    {
        public static XxControllerCabinetController Instance
        {
            get { return Nova.SampleFrameWork.Common.NormalSingleton<XxControllerCabinetController>.Instance; }
        }

        /// <summary>
        /// GET http://{ip}{path}，JSON转为T
        /// </summary>
        public T RequestGet<T>(string ip, string path, int timeoutSeconds)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 刷新指定接收卡
        /// </summary>
        public bool MxPutReceiverCardUpdate(string ip, List<ulong> receiverCardIds, int type)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 箱体状态操作
        /// </summary>
        public bool MxPostCabinetStateOp(string ip, int op)
        {
            throw new NotImplementedException();
        }
    }
}
