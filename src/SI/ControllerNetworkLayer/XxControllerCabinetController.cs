/*
 * Calls the controller's HTTP JSON API synchronously. Every request goes through Send, which
 * builds the URL with GetUrl, applies a per-call timeout and turns any failure into null.
 * RequestGet converts the reply body into an object, while the Mx methods report only whether a
 * success status came back. One HttpClient is shared by all calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using Common.Log;
using Newtonsoft.Json;

namespace SI.ControllerNetworkLayer
{
    /// <summary>
    /// 控制器箱体接口（HTTP）
    /// </summary>
    public class XxControllerCabinetController
    {
        /// <summary>
        /// 调用方未给超时时间时的超时（秒），无应答时尽快返回失败
        /// </summary>
        internal const int DefaultTimeoutSeconds = 3;

        /// <summary>
        /// The shared client never times out on its own. Each request gets its own limit from the
        /// cancellation token in Send, so callers can use different timeouts.
        /// </summary>
        private static readonly HttpClient client = new HttpClient() { Timeout = Timeout.InfiniteTimeSpan };

        public static XxControllerCabinetController Instance
        {
            get { return Nova.SampleFrameWork.Common.NormalSingleton<XxControllerCabinetController>.Instance; }
        }

        /// <summary>
        /// GET http://{ip}{path}，JSON转为T；无应答或失败时返回默认值
        /// </summary>
        public T RequestGet<T>(string ip, string path, int timeoutSeconds)
        {
            string body = Send(HttpMethod.Get, GetUrl(ip, path), null, timeoutSeconds);
            if (body == null)
            {
                // No answer and a JSON error both give default(T), so callers cannot tell them
                // apart from a reply that is literally null.
                return default(T);
            }
            try
            {
                return JsonConvert.DeserializeObject<T>(body);
            }
            catch (JsonException ex)
            {
                LogHelper.WriteLog("控制器应答解析失败", ex);
                return default(T);
            }
        }

        /// <summary>
        /// 刷新指定接收卡
        /// </summary>
        public bool MxPutReceiverCardUpdate(string ip, List<ulong> receiverCardIds, int type)
        {
            string json = JsonConvert.SerializeObject(new { receiverCardIds = receiverCardIds, type = type });
            // The reply body is ignored; true means a success status arrived within the default
            // timeout.
            return Send(HttpMethod.Put, GetUrl(ip, "/api/v1/device/receivingcard/update"), json, DefaultTimeoutSeconds) != null;
        }

        /// <summary>
        /// 箱体状态操作
        /// </summary>
        public bool MxPostCabinetStateOp(string ip, int op)
        {
            string json = JsonConvert.SerializeObject(new { op = op });
            return Send(HttpMethod.Post, GetUrl(ip, "/api/v1/device/cabinet/state"), json, DefaultTimeoutSeconds) != null;
        }

        /// <summary>
        /// 控制器地址，ip为空时返回null
        /// </summary>
        internal string GetUrl(string ip, string path)
        {
            // Returning null here instead of throwing lets Send report a missing address as a
            // plain failure.
            return string.IsNullOrEmpty(ip) ? null : "http://" + ip + path;
        }

        /// <summary>
        /// 发送请求，成功时返回应答内容，地址为空、无应答、超时或失败状态时返回null
        /// </summary>
        /// <param name="method">请求方法</param>
        /// <param name="url">完整地址</param>
        /// <param name="json">JSON内容，可为null</param>
        /// <param name="timeoutSeconds">超时时间（秒）</param>
        internal string Send(HttpMethod method, string url, string json, int timeoutSeconds)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            try
            {
                // The token covers both the send and the body read. A timeout throws and lands in
                // the catch, which returns null.
                using (CancellationTokenSource cancel = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds)))
                using (HttpRequestMessage request = new HttpRequestMessage(method, url))
                {
                    if (json != null)
                    {
                        request.Content = new StringContent(json, Encoding.UTF8, "application/json");
                    }
                    using (HttpResponseMessage response = client.Send(request, cancel.Token))
                    using (StreamReader reader = new StreamReader(response.Content.ReadAsStream(cancel.Token)))
                    {
                        // The body is read even for failure status codes and then thrown away.
                        string body = reader.ReadToEnd();
                        return response.IsSuccessStatusCode ? body : null;
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception, including timeouts and a negative timeoutSeconds, is logged
                // with the URL and turned into null.
                LogHelper.WriteLog(string.Format("控制器请求失败：{0}", url), ex);
                return null;
            }
        }
    }
}
