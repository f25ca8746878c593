// Stand-in for the supplier portal that 125's Portal*Jobs (124's portal controllers, through 082's ApiHelper)
// call at the ApiRequest.Uri setting (http://127.0.0.1:<port>/portal/api): the JSON call of this system's own
// /api ({ApiType, Method, Parameters:[{Value}], Context}) with AuthenticationController.Login (the users of
// Portal:Users) and the portal's query methods, which need the login's Ticket. The portal's data is the JSON
// file of the Portal:DataFile setting, one list a kind (Units, WareHouses, ErpWareHouses, StorageAreas,
// StoLocations, Suppliers, Items, ItemPackRules, PackingLabels, PurchaseOrders, Asns); a query answers the rows
// changed after the time the caller sends (UpdateDate or UpdateTime), and PortalAuditAsn marks ASNs audited.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace OutsideServers
{
    /// <summary>
    /// Handle reads the call name and the Value of each parameter. Under one lock, it answers Login
    /// with a new ticket, refuses other calls without a known ticket, and routes PortalAuditAsn and
    /// the query methods of Kinds. Tickets stay in memory and are never removed. Rows reads the
    /// data file on each call. It keeps rows whose UpdateDate, or else UpdateTime, is after the
    /// first argument when that argument is a date or a string, and pages Items by page number and
    /// size: page 2 with size 50 skips 50. AuditAsns writes the file back.
    /// </summary>
    public class Portal
    {
        /// <summary>
        /// 门户的查询方法 → 数据种类
        /// </summary>
        private static readonly Dictionary<string, string> Kinds = new Dictionary<string, string>
        {
            ["UnitQueryController.PortalGetUnits"] = "Units",
            ["WareHouseQueryController.PortalGetWareHouses"] = "WareHouses",
            ["WareHouseQueryController.PortalGetErpWareHouses"] = "ErpWareHouses",
            ["WareHouseQueryController.PortalGetStorageAreas"] = "StorageAreas",
            ["WareHouseQueryController.PortalGetStoLocations"] = "StoLocations",
            ["SupplierQueryController.PortalGetSuppliers"] = "Suppliers",
            ["ItemQueryController.GetItemByPortals"] = "Items",
            ["ItemQueryController.PortalGetItemPackeRules"] = "ItemPackRules",
            ["PackingLabelQueryController.GetPackingLabelByPortals"] = "PackingLabels",
            ["POQueryController.PortalGetPurchaseOrders"] = "PurchaseOrders",
            ["AsnQueryController.PortalGetAsnList"] = "Asns",
        };

        private readonly IConfiguration _config;
        private readonly object _lock = new object();
        private readonly HashSet<string> _tickets = new HashSet<string>();

        public Portal(IConfiguration config)
        {
            _config = config.GetSection("Portal");
        }

        public void Map(WebApplication app) => app.MapPost("/portal/api", this.Handle);

        private async Task Handle(HttpContext context)
        {
            var request = (JObject)await Program.ReadJson(context);
            var call = request.Value<string>("ApiType") + "." + request.Value<string>("Method");
            var args = (request["Parameters"] as JArray)?.Select(p => p is JObject o && o.ContainsKey("Value") ? o["Value"] : p).ToList() ?? new List<JToken>();
            var ticket = (string)request["Context"]?["Ticket"];
            JObject answer;
            lock (_lock)
            {
                if (call == "AuthenticationController.Login") answer = this.Login((string)args.ElementAtOrDefault(0), (string)args.ElementAtOrDefault(1));
                else if (ticket == null || !_tickets.Contains(ticket)) answer = Fail("未登录或登录已失效，请重新登录");
                else if (call == "AsnQueryController.PortalAuditAsn") answer = this.AuditAsns(args.ElementAtOrDefault(0) as JArray);
                else if (Kinds.TryGetValue(call, out var kind)) answer = Ok(this.Rows(kind, call, args), ticket);
                else answer = Fail("门户没有方法[" + call + "]");
            }
            await Program.WriteJson(context, answer);
        }

        private JObject Login(string userName, string password)
        {
            if (userName == null || _config["Users:" + userName] == null || _config["Users:" + userName] != password)
                return Fail("用户名或密码错误");
            var ticket = Guid.NewGuid().ToString("N");
            _tickets.Add(ticket);
            return Ok(null, ticket);
        }

        private JArray Rows(string kind, string call, List<JToken> args)
        {
            var since = args.ElementAtOrDefault(0)?.Type == JTokenType.Date || args.ElementAtOrDefault(0)?.Type == JTokenType.String
                ? (DateTime?)args[0].ToObject<DateTime>() : null;
            var rows = ((this.Load()[kind] as JArray)?.OfType<JObject>() ?? Enumerable.Empty<JObject>())
                .Where(r => since == null || !((r["UpdateDate"] ?? r["UpdateTime"]) is JToken d) || d.ToObject<DateTime>() > since);
            // 物料按页（页号、每页条数），包装规则取前若干条
            if (call.EndsWith("GetItemByPortals") && args.Count >= 3)
                rows = rows.Skip((args[1].ToObject<int>() - 1) * args[2].ToObject<int>()).Take(args[2].ToObject<int>());
            else if (call.EndsWith("PortalGetItemPackeRules") && args.Count >= 3 && args[2].Type == JTokenType.Integer)
                rows = rows.Take(args[2].ToObject<int>());
            return new JArray(rows);
        }

        private JObject AuditAsns(JArray numbers)
        {
            var data = this.Load();
            var wanted = numbers?.Select(n => (string)n).ToList() ?? new List<string>();
            foreach (var asn in (data["Asns"] as JArray)?.OfType<JObject>().Where(a => wanted.Contains((string)a["No"])) ?? Enumerable.Empty<JObject>())
            {
                asn["PrepareState"] = "Audit";
                asn["UpdateDate"] = DateTime.Now;
            }
            File.WriteAllText(_config["DataFile"], data.ToString(Formatting.Indented));
            return Ok(null, null);
        }

        private JObject Load()
        {
            var file = _config["DataFile"];
            return string.IsNullOrEmpty(file) || !File.Exists(file) ? new JObject() : JObject.Parse(File.ReadAllText(file));
        }

        private static JObject Ok(object result, string ticket) => new JObject
        {
            ["Success"] = true,
            ["Result"] = result == null ? null : JToken.FromObject(result),
            ["Context"] = new JObject { ["Ticket"] = ticket },
        };

        private static JObject Fail(string message) => new JObject { ["Success"] = false, ["Message"] = message, ["Context"] = new JObject() };
    }
}
