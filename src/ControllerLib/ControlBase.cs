/*
 * Sends gamma updates to the controller over HTTP. GetGammaJsonStr builds the body, GetGammaUrl
 * builds the address from the first selected device, and SendURLData PUTs the body and maps the
 * reply to a PackageResult.
 */
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;
using ProtocalLibComomon;
using SI.ControllerMode.Equipment;
using SI.ControllerNetworkLayer;

namespace ControllerLib
{
    /// <summary>
    /// 控制器接口
    /// </summary>
    public class ControlBase
    {
        /// <summary>
        /// Gamma的JSON
        /// </summary>
        public string GetGammaJsonStr(List<ulong> ids, float gamma, int type)
        {
            // Property names come from the anonymous type: ids {1}, gamma 2.5 and type 3 give
            // {"receiverCardIds":[1],"gamma":2.5,"type":3}.
            return JsonConvert.SerializeObject(new { receiverCardIds = ids, gamma = gamma, type = type });
        }

        /// <summary>
        /// Gamma的地址，来自第一个选中设备；无选中设备时返回null
        /// </summary>
        public string GetGammaUrl()
        {
            List<AbstractEquipment> list = SelectedEquipmentManager.Instance.SelectedEquipmentList;
            // A null or empty selection list gives a null ip rather than an exception.
            string ip = list == null || list.Count == 0 ? null : list[0].IpAddress;
            return XxControllerCabinetController.Instance.GetUrl(ip, "/api/v1/device/cabinet/gamma");
        }

        /// <summary>
        /// 发送JSON到地址，无应答或失败时返回UnSendException
        /// </summary>
        public PackageResult SendURLData(string json, string url)
        {
            string body = XxControllerCabinetController.Instance.Send(HttpMethod.Put, url, json, XxControllerCabinetController.DefaultTimeoutSeconds);
            // Only a null body counts as failure; any non-null body, even an empty string, is
            // Success.
            return body == null ? PackageResult.UnSendException : PackageResult.Success;
        }
    }
}
