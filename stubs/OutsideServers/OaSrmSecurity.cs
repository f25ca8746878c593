// Stand-in for three servers that 083's SRMHttpHelper calls:
// - the OA: starting an approval flow with an attachment (027's stock difference, at OA.CreateFlowUrl =
//   http://127.0.0.1:<port>/oa/flows) and the organisation's people changed since a time (084's
//   DbEmployeeController, OA.Url = http://127.0.0.1:<port>/oa/, with OA.Username/OA.Password as Basic
//   authorization). It keeps the flows it is sent; the people are the OA:Elements of the settings.
// - the SRM single sign-on (084's SRMLoginController, SRM.Url = http://127.0.0.1:<port>/srm): an app token for
//   the app of SRM:AppId/SRM:AppSecret, and an access token for a user holding that app token.
// - the anti-counterfeit code server (084's DbSecurityController, Security.URL = http://127.0.0.1:<port>/security/query,
//   Security.AddURL = http://127.0.0.1:<port>/security/add): signed queries (the 16-digit MD5 of the date and the
//   app secret Security:AppSecret) for an authorization code (Sign 6), the departments (4) and models (5) of the settings and
//   the codes registered since a time (2); registering a batch of codes under a valid authorization code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json.Linq;

namespace OutsideServers
{
    /// <summary>
    /// Map routes six POST paths to handlers that share one lock over the kept flows, the issued
    /// tokens and the registered codes. App tokens and security authorization codes share one set
    /// under the prefixes app: and security:, so AccessToken accepts only tokens from AppToken, and
    /// SecurityAdd only those from a Sign 6 query. Tokens are kept for the life of the process,
    /// whatever expire_time says. A query signature is checked against today's local date in
    /// yyyyMMdd form, so one made on another day fails. SecurityAdd answers 3 for an unknown token.
    /// It then checks the whole batch: 1 when a MyHostCodeStr to replace is not registered, 2 when
    /// a HostCodeStr is held under another PutCode. Only on 0 does it replace and store every code,
    /// stamped with the UnionTime that a Sign 2 query compares with UpdateTime. Elements, which
    /// returns its rows as a JSON string in message, and the Sign 4 and 5 queries answer rows from
    /// the settings.
    /// </summary>
    public class OaSrmSecurity
    {
        private readonly IConfiguration _config;
        private readonly object _lock = new object();
        private readonly List<JObject> _flows = new List<JObject>();
        private readonly HashSet<string> _tokens = new HashSet<string>();
        private readonly List<JObject> _codes = new List<JObject>();

        public OaSrmSecurity(IConfiguration config)
        {
            _config = config;
        }

        public void Map(WebApplication app)
        {
            app.MapPost("/oa/flows", this.CreateFlow);
            app.MapPost("/oa/api/sys-organization/sysSynchroGetOrg/getUpdatedElements", this.Elements);
            app.MapPost("/srm/api/getAppToken.do", this.AppToken);
            app.MapPost("/srm/api/login.do", this.AccessToken);
            app.MapPost("/security/query", this.SecurityQuery);
            app.MapPost("/security/add", this.SecurityAdd);
        }

        private async Task CreateFlow(HttpContext context)
        {
            var form = context.Request.HasFormContentType ? await context.Request.ReadFormAsync() : null;
            var file = form?.Files["attachment_binary"];
            if (file == null || file.Length == 0)
            {
                await Program.WriteJson(context, new JObject { ["oaflow_url"] = null, ["message"] = "缺少附件 attachment_binary" });
                return;
            }
            var flow = new JObject
            {
                ["id"] = Guid.NewGuid().ToString("N"), ["creator"] = (string)context.Request.Query["creator"],
                ["title"] = (string)context.Request.Query["single_line_input"], ["fileName"] = file.FileName, ["size"] = file.Length,
            };
            lock (_lock) _flows.Add(flow);
            var url = context.Request.Scheme + "://" + context.Request.Host + "/oa/flows/" + flow["id"];
            await Program.WriteJson(context, new JObject { ["oaflow_url"] = url });
        }

        private async Task Elements(HttpContext context)
        {
            var expected = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(_config["OA:Username"] + ":" + _config["OA:Password"]));
            if (context.Request.Headers.Authorization.ToString() != expected)
            {
                await Program.WriteJson(context, new JObject { ["returnState"] = 1, ["message"] = "用户名或密码错误" });
                return;
            }
            var body = await Program.ReadJson(context);
            var types = (body["returnorgType"] as JArray)?.Select(t => (string)t["type"]).ToList();
            var since = DateTime.TryParse((string)body["beginTimeStamp"], CultureInfo.InvariantCulture, DateTimeStyles.None, out var b) ? b : (DateTime?)null;
            var count = (int?)body["count"] ?? int.MaxValue;
            var elements = Program.Objects(_config.GetSection("OA:Elements"))
                .Where(e => types == null || types.Contains((string)e["type"]))
                .Where(e => since == null || !DateTime.TryParse((string)e["updateTime"], out var u) || u > since)
                .Take(count).ToList();
            await Program.WriteJson(context, new JObject
            {
                ["returnState"] = 2, ["message"] = new JArray(elements).ToString(Newtonsoft.Json.Formatting.None),
                ["count"] = elements.Count, ["timeStamp"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"),
            });
        }

        private async Task AppToken(HttpContext context)
        {
            var body = await Program.ReadJson(context);
            if ((string)body["appId"] != _config["SRM:AppId"] || (string)body["appSecret"] != _config["SRM:AppSecret"] || _config["SRM:AppId"] == null)
            {
                await Program.WriteJson(context, new JObject { ["status"] = "false", ["message"] = "appId 或 appSecret 错误" });
                return;
            }
            var token = Guid.NewGuid().ToString("N");
            lock (_lock) _tokens.Add("app:" + token);
            await Program.WriteJson(context, new JObject { ["status"] = "true", ["data"] = new JObject { ["app_token"] = token, ["success"] = "true", ["expire_time"] = "7200" } });
        }

        private async Task AccessToken(HttpContext context)
        {
            var body = await Program.ReadJson(context);
            bool known;
            lock (_lock) known = _tokens.Contains("app:" + (string)body["apptoken"]);
            if (!known || string.IsNullOrEmpty((string)body["user"]))
            {
                await Program.WriteJson(context, new JObject { ["status"] = "false", ["message"] = known ? "用户不能为空" : "apptoken 无效" });
                return;
            }
            await Program.WriteJson(context, new JObject { ["status"] = "true", ["data"] = new JObject { ["access_token"] = Guid.NewGuid().ToString("N"), ["success"] = "true", ["expire_time"] = "7200" } });
        }

        private async Task SecurityQuery(HttpContext context)
        {
            var query = context.Request.Query;
            var signature = Md5((string)query["timestamp"] + _config["Security:AppSecret"]);
            if ((string)query["signature"] != signature || (string)query["timestamp"] != DateTime.Now.ToString("yyyyMMdd"))
            {
                await Program.WriteJson(context, new JObject { ["total"] = 0, ["rows"] = new JArray(), ["message"] = "签名错误" });
                return;
            }
            JArray rows;
            var answer = new JObject();
            switch ((string)query["Sign"])
            {
                case "6":
                    var token = Guid.NewGuid().ToString("N");
                    lock (_lock) _tokens.Add("security:" + token);
                    answer["Authorization"] = token;
                    rows = new JArray();
                    break;
                case "4": rows = new JArray(Program.Objects(_config.GetSection("Security:Departments"))); break;
                case "5": rows = new JArray(Program.Objects(_config.GetSection("Security:Models"))); break;
                case "2":
                    var since = DateTime.TryParse((string)query["UpdateTime"], out var s) ? s : DateTime.MinValue;
                    lock (_lock) rows = new JArray(_codes.Where(c => DateTime.Parse((string)c["UnionTime"]) > since).Select(c => c.DeepClone()));
                    break;
                default: rows = new JArray(); break;
            }
            answer["total"] = rows.Count;
            answer["rows"] = rows;
            await Program.WriteJson(context, answer);
        }

        private async Task SecurityAdd(HttpContext context)
        {
            var body = await Program.ReadJson(context);
            string result = "0", host = null;
            lock (_lock)
            {
                if (!_tokens.Contains("security:" + (string)body["token"])) result = "3";
                else
                {
                    var codes = (body["CodeList"] as JArray)?.OfType<JObject>().ToList() ?? new List<JObject>();
                    foreach (var code in codes)
                    {
                        host = (string)code["HostCodeStr"];
                        var replaced = (string)code["MyHostCodeStr"];
                        if (!string.IsNullOrEmpty(replaced) && _codes.All(c => (string)c["HostCodeStr"] != replaced)) { result = "1"; host = replaced; break; }
                        if (_codes.Any(c => (string)c["HostCodeStr"] == host && (string)c["PutCodeNum"] != (string)body["PutCode"])) { result = "2"; break; }
                    }
                    var department = Program.Objects(_config.GetSection("Security:Departments")).FirstOrDefault(d => (string)d["DepartMentID"] == (string)body["DepartMent"])?["DepartMentName"];
                    var model = Program.Objects(_config.GetSection("Security:Models")).FirstOrDefault(m => (string)m["ModelTypeID"] == (string)body["ModelType"])?["ModelTypeName"];
                    if (result == "0")
                        foreach (var code in codes)
                        {
                            _codes.RemoveAll(c => (string)c["HostCodeStr"] == (string)code["HostCodeStr"] || (string)c["HostCodeStr"] == (string)code["MyHostCodeStr"]);
                            _codes.Add(new JObject
                            {
                                ["DataUnionID"] = Guid.NewGuid().ToString("N"), ["HostCodeStr"] = code["HostCodeStr"], ["HandleCodeStr"] = code["HandleCodeStr"],
                                ["HandleCodeStrB"] = code["HandleCodeStrB"], ["HideCode"] = code["HideCode"], ["UnionCodeA"] = code["UnionCodeA"],
                                ["UnionCodeB"] = code["UnionCodeB"], ["UnionCodeC"] = code["UnionCodeC"], ["PutCodeNum"] = body["PutCode"],
                                ["UnionTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ["DepartMentName"] = department, ["ModelTypeName"] = model,
                            });
                        }
                }
            }
            await Program.WriteJson(context, new JObject { ["result"] = result, ["MyX"] = result == "0" ? "成功" : "失败", ["Myy"] = result, ["MyHostCodeStr"] = host });
        }

        /// <summary>
        /// 16 位的 MD5（摘要第 5–12 字节的十六进制），与调用方的签名算法相同
        /// </summary>
        private static string Md5(string text)
        {
            using var md5 = MD5.Create();
            return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Skip(4).Take(8).Select(b => b.ToString("x2")));
        }
    }
}
