using System;
using System.Collections.Generic;
using Common.ImageQuality.CommonData;
using Nova.DMLayer.Object.ScanBoard;

namespace Commom.Helper
{
    /// <summary>
    /// 图像质量配置
    /// </summary>
    public static class ImageQuiltyHelper
    {
        /// <summary>
        /// 全部模式的图像质量配置
        /// </summary>
        public static Dictionary<CollectModelParent, ImageEngineCollectInfo> GetConfigByJson(ReceiverCard card)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 全部模式的模组通用参数
        /// </summary>
        public static void GetModelCommonParams(ReceiverCard card, ref List<Tuple<string, ModelCommonParam>> modelCommonParams)
        {
            throw new NotImplementedException();
        }
    }
}
