// Plain stand-in for the print client, the desktop program at a printing station that 099's PrintController
// sends each new print task to (POST <the station's PrintConfig.Address>/api/invoke, PrintProviderController.PrintTask
// with the task's id; Address = http://127.0.0.1:<port>/print). The program prints on the station's printer;
// this one keeps the tasks it is sent (Tasks) and answers as the client does ({Success, Message, Result}).
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace OutsideServers
{
    public class PrintClient
    {
        private readonly List<string> _tasks = new List<string>();

        /// <summary>
        /// 收到的打印任务 Id
        /// </summary>
        public IReadOnlyList<string> Tasks
        {
            get { lock (_tasks) return _tasks.ToList(); }
        }

        public void Map(WebApplication app) => app.MapPost("/print/api/invoke", this.Invoke);

        private async Task Invoke(HttpContext context)
        {
            var request = await Program.ReadJson(context);
            var taskId = (string)request["Parameters"]?.FirstOrDefault()?["Value"];
            if ((string)request["ApiType"] != "PrintProviderController" || (string)request["Method"] != "PrintTask" || taskId == null)
            {
                await Program.WriteJson(context, new JObject { ["Success"] = false, ["Message"] = "打印客户端只接受打印任务（PrintProviderController.PrintTask）" });
                return;
            }
            lock (_tasks) _tasks.Add(taskId);
            await Program.WriteJson(context, new JObject { ["Success"] = true, ["Message"] = "已接收打印任务" + taskId, ["Result"] = null });
        }
    }
}
