/*
 * Parses each string in the card's ChipListImageQuality into one JObject per mode and maps it to
 * typed objects. GetConfigByJson pairs each mode's CollectModelParent with its
 * ImageEngineCollectInfo, both read from the same object. GetModelCommonParams appends a
 * (ModeName, ModelCommonParam) pair for each mode that has that section. Every call re-parses the
 * JSON through GetModes.
 */
using System;
using System.Collections.Generic;
using Common.ImageQuality.CommonData;
using Newtonsoft.Json.Linq;
using Nova.DMLayer.Object.ScanBoard;

namespace Commom.Helper
{
    /// <summary>
    /// 图像质量配置：接收卡的ChipListImageQuality每项为一个模式的JSON，
    /// 含ModeName、CollectHz、ImageQualityConfig、ColorGamutInfo和ModelCommonParam
    /// </summary>
    public static class ImageQuiltyHelper
    {
        /// <summary>
        /// 全部模式的图像质量配置
        /// </summary>
        public static Dictionary<CollectModelParent, ImageEngineCollectInfo> GetConfigByJson(ReceiverCard card)
        {
            Dictionary<CollectModelParent, ImageEngineCollectInfo> result = new Dictionary<CollectModelParent, ImageEngineCollectInfo>();
            foreach (JObject mode in GetModes(card))
            {
                // CollectModelParent does not override Equals, so each mode becomes a separate key
                // even if names repeat; Helper.GetImageQualityList then matches by ModeName.
                result[mode.ToObject<CollectModelParent>()] = mode.ToObject<ImageEngineCollectInfo>();
            }
            return result;
        }

        /// <summary>
        /// 全部模式的模组通用参数
        /// </summary>
        public static void GetModelCommonParams(ReceiverCard card, ref List<Tuple<string, ModelCommonParam>> modelCommonParams)
        {
            foreach (JObject mode in GetModes(card))
            {
                // Modes without a ModelCommonParam object are skipped, not added with defaults.
                if (mode["ModelCommonParam"] is JObject common)
                {
                    // Appends to the caller's list without clearing it first.
                    modelCommonParams.Add(new Tuple<string, ModelCommonParam>((string)mode["ModeName"], common.ToObject<ModelCommonParam>()));
                }
            }
        }

        private static List<JObject> GetModes(ReceiverCard card)
        {
            List<JObject> modes = new List<JObject>();
            // A null card or a null list yields no modes; a malformed string makes JObject.Parse
            // throw.
            foreach (string json in card?.ChipListImageQuality ?? new List<string>())
            {
                modes.Add(JObject.Parse(json));
            }
            return modes;
        }
    }
}
