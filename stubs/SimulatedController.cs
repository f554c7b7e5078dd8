// Stand-in for the controller's HTTP service (receiver-card refresh, cabinet state, gamma,
// display parameters, screen output): a small HTTP server on the loopback address at a port
// it picks itself. It keeps what it was sent and answers from its own state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SI.ControllerMode.XxController;

namespace Stubs
{
    /// <summary>
    /// 模拟控制器：本机HTTP服务，保存收到的刷新、箱体状态和Gamma
    /// </summary>
    public class SimulatedController : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Thread thread;
        private readonly object locker = new object();

        /// <summary>
        /// 启动服务，每个接收卡ID一个箱体
        /// </summary>
        /// <param name="receiverCardIds">箱体的接收卡ID</param>
        /// <param name="gamma">箱体初始Gamma</param>
        /// <param name="width">屏体输出宽度</param>
        /// <param name="height">屏体输出高度</param>
        public SimulatedController(IEnumerable<ulong> receiverCardIds, float gamma, int width, int height)
        {
            foreach (ulong id in receiverCardIds)
            {
                Cabinets.Add(new XServerDisplayParams() { ReceiverCardId = id, Gamma = gamma });
            }
            screen = new XServerScreenInfo() { ScreenId = 1, Width = width, Height = height };

            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Address = string.Format("{0}:{1}", IPAddress.Loopback, ((IPEndPoint)probe.LocalEndpoint).Port);
            probe.Stop();
            listener.Prefixes.Add("http://" + Address + "/");
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        /// <summary>
        /// 服务地址（ip:端口），供设备的IpAddress使用
        /// </summary>
        public string Address { get; private set; }

        /// <summary>
        /// 箱体显示参数
        /// </summary>
        public List<XServerDisplayParams> Cabinets { get; } = new List<XServerDisplayParams>();

        /// <summary>
        /// 屏体输出信息
        /// </summary>
        private readonly XServerScreenInfo screen;

        /// <summary>
        /// 每次刷新接收卡请求中的接收卡ID
        /// </summary>
        public List<List<ulong>> ReceiverCardUpdates { get; } = new List<List<ulong>>();

        /// <summary>
        /// 收到的箱体状态操作
        /// </summary>
        public List<int> CabinetStateOps { get; } = new List<int>();

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    return;
                }
                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream))
                {
                    body = reader.ReadToEnd();
                }
                string answer;
                lock (locker)
                {
                    answer = Answer(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath, body);
                }
                context.Response.StatusCode = answer == null ? 404 : 200;
                byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "");
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private string Answer(string request, string body)
        {
            switch (request)
            {
                case "GET /api/v1/device/cabinet/displayparams":
                    return JsonConvert.SerializeObject(Cabinets);
                case "GET /api/v1/screen/output":
                    return JsonConvert.SerializeObject(new List<XServerScreenInfo>() { screen });
                case "PUT /api/v1/device/receivingcard/update":
                    ReceiverCardUpdates.Add(JObject.Parse(body)["receiverCardIds"].ToObject<List<ulong>>());
                    return "{}";
                case "POST /api/v1/device/cabinet/state":
                    CabinetStateOps.Add((int)JObject.Parse(body)["op"]);
                    return "{}";
                case "PUT /api/v1/device/cabinet/gamma":
                    JObject gamma = JObject.Parse(body);
                    List<ulong> ids = gamma["receiverCardIds"].ToObject<List<ulong>>();
                    foreach (XServerDisplayParams cabinet in Cabinets.FindAll(c => ids.Contains(c.ReceiverCardId)))
                    {
                        cabinet.Gamma = (float)gamma["gamma"];
                        cabinet.GammaType = (int)gamma["type"];
                    }
                    return "{}";
                default:
                    return null;
            }
        }
    }
}
