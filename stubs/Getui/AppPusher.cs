// Stand-in for the server SDK of the app push service (Getui) that 106's AppMsgSender pushes through: no registry
// here serves it. A small HTTP client written from its callers: the push of a message to a list of devices is posted
// as JSON to the sender config's Host (AppMsgSenderConfig.Host) with the config's app id, app key and master secret
// (stubs/OutsideServers' AppPush.cs answers it at http://127.0.0.1:<port>/push); the service's answer is returned.
using System;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;

namespace CYVIVO.Senders
{
    public class AppPusherFactory : IAppPusherFactory
    {
        public IAppPusher Create(string appId, string appKey, string masterSecret, string appSecret, string host)
            => new AppPusher(appId, appKey, masterSecret, host);
    }

    public class AppPusher : IAppPusher
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly string _appId, _appKey, _masterSecret, _host;

        public AppPusher(string appId, string appKey, string masterSecret, string host)
        {
            _appId = appId;
            _appKey = appKey;
            _masterSecret = masterSecret;
            _host = host;
        }

        /// <summary>
        /// 向一组设备推送消息；推送服务拒绝时抛出其应答
        /// </summary>
        public string PushMessageToList(string message, string clientIds)
        {
            var request = new JObject
            {
                ["appId"] = _appId, ["appKey"] = _appKey, ["masterSecret"] = _masterSecret,
                ["message"] = JToken.Parse(message), ["clientIds"] = JToken.Parse(clientIds),
            };
            using (var content = new StringContent(request.ToString(Newtonsoft.Json.Formatting.None), Encoding.UTF8, "application/json"))
            using (var response = Http.PostAsync(_host, content).GetAwaiter().GetResult())
            {
                var answer = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                    throw new InvalidOperationException("APP消息推送失败（" + (int)response.StatusCode + "）：" + answer);
                return answer;
            }
        }
    }
}
