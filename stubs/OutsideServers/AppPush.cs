// Stand-in for the app push service (Getui) that 106's AppMsgSender (the alerts' APP push plug) pushes through
// stubs/Getui's client: POST <the APP sender config's Host> = http://127.0.0.1:<port>/push with the app's id, key and
// master secret (AppPush:AppId, AppPush:AppKey, AppPush:MasterSecret of the settings), the message (title, text and
// its content: message type, target page and app menu) and the device ids. It keeps each push it accepts (Pushes)
// and answers with the push's task id and the devices it went to; a wrong app or no device is refused.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json.Linq;

namespace OutsideServers
{
    public class AppPush
    {
        private readonly IConfiguration _config;
        private readonly List<Push> _pushes = new List<Push>();

        public AppPush(IConfiguration config)
        {
            _config = config.GetSection("AppPush");
        }

        /// <summary>
        /// 收到的推送：任务号、应用、标题、内容、附带的内容（消息类型、目标页面、应用菜单）与设备
        /// </summary>
        public class Push
        {
            public string TaskId;
            public string AppId;
            public string Title;
            public string Text;
            public JToken Content;
            public List<string> ClientIds;
        }

        public IReadOnlyList<Push> Pushes
        {
            get { lock (_pushes) return _pushes.ToList(); }
        }

        public void Map(WebApplication app) => app.MapPost("/push", this.PushToList);

        private async Task PushToList(HttpContext context)
        {
            var request = await Program.ReadJson(context);
            if (_config["AppId"] == null || (string)request["appId"] != _config["AppId"] || (string)request["appKey"] != _config["AppKey"]
                || (string)request["masterSecret"] != _config["MasterSecret"])
            {
                await Program.WriteJson(context, new JObject { ["result"] = "error", ["message"] = "appId、appKey 或 masterSecret 错误" }, 401);
                return;
            }
            var clientIds = (request["clientIds"] as JArray)?.Select(c => (string)c).Where(c => !string.IsNullOrEmpty(c)).ToList();
            if (clientIds == null || clientIds.Count == 0)
            {
                await Program.WriteJson(context, new JObject { ["result"] = "error", ["message"] = "没有接收消息的设备" }, 400);
                return;
            }
            var message = request["message"] as JObject ?? new JObject();
            var push = new Push
            {
                TaskId = Guid.NewGuid().ToString("N"), AppId = (string)request["appId"], Title = (string)message["title"],
                Text = (string)message["text"], Content = message["content"], ClientIds = clientIds,
            };
            lock (_pushes) _pushes.Add(push);
            await Program.WriteJson(context, new JObject { ["result"] = "ok", ["taskId"] = push.TaskId, ["clientIds"] = new JArray(push.ClientIds) });
        }
    }
}
