// Stand-in for FeiShu's open API that 056's transfer and attachment jobs and 097's token request call at
// the FeiShu.BaseUrl setting (http://127.0.0.1:<port>/feishu/open-apis/): an app's
// tenant access token (the apps and secrets of FeiShu:Apps), a bitable table's records (batch_create,
// batch_update, batch_get, search) and the download of a drive media file. It keeps the records written to
// each app's tables; the media files are the files of the FeiShu:MediaFolder setting, the file name being the
// file token. Every call but the token needs a token it gave out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json.Linq;

namespace OutsideServers
{
    /// <summary>
    /// Holds tenant tokens and bitable records in memory. Tokens it gives out never expire here,
    /// though the answer says 7200 seconds. A table is made on first use under any app and table
    /// id, where FeiShu answers with an error for an unknown table.
    /// </summary>
    public class FeiShu
    {
        private const string Root = "/feishu/open-apis/";
        private readonly IConfiguration _config;
        private readonly object _lock = new object();
        private readonly Dictionary<string, string> _tokens = new Dictionary<string, string>();
        private readonly Dictionary<string, List<Record>> _tables = new Dictionary<string, List<Record>>();

        public FeiShu(IConfiguration config)
        {
            _config = config.GetSection("FeiShu");
        }

        private class Record
        {
            public string Id;
            public JObject Fields;
            public string CreatedBy, ModifiedBy;
            public long CreatedTime, ModifiedTime;
        }

        public void Map(WebApplication app)
        {
            app.MapPost(Root + "auth/v3/tenant_access_token/internal", this.Token);
            app.MapPost(Root + "bitable/v1/apps/{app}/tables/{table}/records/{action}", this.Records);
            app.MapGet(Root + "drive/v1/medias/{fileToken}/download", this.Media);
        }

        private async Task Token(HttpContext context)
        {
            var body = await Program.ReadJson(context);
            var appId = (string)body["app_id"];
            if (appId == null || _config["Apps:" + appId] == null || _config["Apps:" + appId] != (string)body["app_secret"])
            {
                await Program.WriteJson(context, new JObject { ["code"] = 1, ["msg"] = "app_id 或 app_secret 无效" });
                return;
            }
            var token = "t-" + Guid.NewGuid().ToString("N");
            lock (_lock) _tokens[token] = appId;
            await Program.WriteJson(context, new JObject { ["code"] = 0, ["msg"] = "ok", ["tenant_access_token"] = token, ["expire"] = 7200 });
        }

        private string App(HttpContext context)
        {
            var header = context.Request.Headers.Authorization.ToString();
            lock (_lock)
                return header.StartsWith("Bearer ") && _tokens.TryGetValue(header.Substring(7), out var app) ? app : null;
        }

        private async Task Records(HttpContext context, string app, string table, string action)
        {
            var caller = this.App(context);
            if (caller == null)
            {
                await Program.WriteJson(context, new JObject { ["code"] = 2, ["msg"] = "无效的 access token" }, 401);
                return;
            }
            var body = await Program.ReadJson(context);
            JObject answer;
            lock (_lock)
            {
                if (!_tables.TryGetValue(app + "/" + table, out var records)) _tables[app + "/" + table] = records = new List<Record>();
                answer = action switch
                {
                    "batch_create" => Create(records, body["records"] as JArray, caller),
                    "batch_update" => Update(records, body["records"] as JArray, caller),
                    "batch_get" => Get(records, body["record_ids"] as JArray),
                    "search" => Search(records, body, context.Request.Query),
                    _ => null,
                };
            }
            if (answer == null) context.Response.StatusCode = 404;
            else await Program.WriteJson(context, answer);
        }

        /// <summary>
        /// Fields are stored as posted, with no check against a table's fields, where FeiShu
        /// rejects a field name the table lacks.
        /// </summary>
        private static JObject Create(List<Record> records, JArray posted, string app)
        {
            var now = DateTimeOffset.Now.ToUnixTimeMilliseconds();
            var created = (posted ?? new JArray()).Select(p => new Record
            {
                Id = "rec" + Guid.NewGuid().ToString("N").Substring(0, 10),
                Fields = (JObject)(p["fields"]?.DeepClone() ?? new JObject()),
                CreatedBy = app, ModifiedBy = app, CreatedTime = now, ModifiedTime = now,
            }).ToList();
            records.AddRange(created);
            return Success(new JObject { ["records"] = new JArray(created.Select(r => Item(r, false))) });
        }

        private static JObject Update(List<Record> records, JArray posted, string app)
        {
            var updates = (posted ?? new JArray()).OfType<JObject>().ToList();
            var missing = updates.Select(u => (string)u["record_id"]).FirstOrDefault(id => records.All(r => r.Id != id));
            if (missing != null)
                return new JObject { ["code"] = 3, ["msg"] = "记录[" + missing + "]不存在" };
            var now = DateTimeOffset.Now.ToUnixTimeMilliseconds();
            var changed = updates.Select(u =>
            {
                var record = records.First(r => r.Id == (string)u["record_id"]);
                foreach (var field in (u["fields"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                {
                    if (field.Value.Type == JTokenType.Null) record.Fields.Remove(field.Name);
                    else record.Fields[field.Name] = field.Value.DeepClone();
                }
                record.ModifiedBy = app;
                record.ModifiedTime = now;
                return record;
            }).ToList();
            return Success(new JObject { ["records"] = new JArray(changed.Select(r => Item(r, false))) });
        }

        private static JObject Get(List<Record> records, JArray ids)
        {
            var wanted = (ids ?? new JArray()).Select(i => (string)i).ToList();
            return Success(new JObject
            {
                ["records"] = new JArray(records.Where(r => wanted.Contains(r.Id)).Select(r => Item(r, true))),
                ["absent_record_ids"] = new JArray(wanted.Where(id => records.All(r => r.Id != id))),
            });
        }

        private static JObject Search(List<Record> records, JToken body, IQueryCollection query)
        {
            // The body's filter and sort are ignored here, unlike FeiShu, which applies them, so a
            // search pages through every record in stored order.
            var size = int.TryParse(query["page_size"], out var s) && s > 0 ? s : 20;
            var from = int.TryParse(query["page_token"], out var t) ? t : 0;
            var names = (body["field_names"] as JArray)?.Select(n => (string)n).ToList();
            var page = records.Skip(from).Take(size).Select(r =>
            {
                var item = Item(r, (bool?)body["automatic_fields"] == true);
                if (names != null) item["fields"] = new JObject(r.Fields.Properties().Where(p => names.Contains(p.Name)).Select(p => new JProperty(p.Name, p.Value)));
                return item;
            }).ToList();
            var more = from + size < records.Count;
            return Success(new JObject { ["items"] = new JArray(page), ["has_more"] = more, ["page_token"] = more ? (from + size).ToString() : "", ["total"] = records.Count });
        }

        private static JObject Item(Record record, bool automaticFields)
        {
            var item = new JObject { ["record_id"] = record.Id, ["id"] = record.Id, ["fields"] = record.Fields.DeepClone() };
            if (automaticFields)
            {
                item["created_by"] = new JObject { ["id"] = record.CreatedBy, ["name"] = record.CreatedBy };
                item["created_time"] = record.CreatedTime;
                item["last_modified_by"] = new JObject { ["id"] = record.ModifiedBy, ["name"] = record.ModifiedBy };
                item["last_modified_time"] = record.ModifiedTime;
            }
            return item;
        }

        private static JObject Success(JObject data) => new JObject { ["code"] = 0, ["msg"] = "success", ["data"] = data };

        private async Task Media(HttpContext context, string fileToken)
        {
            var folder = _config["MediaFolder"];
            var file = string.IsNullOrEmpty(folder) || fileToken.IndexOfAny(new[] { '/', '\\' }) >= 0 || fileToken.StartsWith("..") ? null : Path.Combine(folder, fileToken);
            if (this.App(context) == null || file == null || !File.Exists(file))
            {
                await Program.WriteJson(context, new JObject { ["code"] = 4, ["msg"] = "文件不存在或无权访问" }, 404);
                return;
            }
            context.Response.ContentType = "application/octet-stream";
            await context.Response.Body.WriteAsync(await File.ReadAllBytesAsync(file));
        }
    }
}
