// Plain stand-in for the SCADA data collection server that 096's ScadaDeductItemJob asks, through 095's
// ProductionNoteController.ScadaDeductItem, for the material used by each machine's silos (Sl/MomDeductItem at
// the SMDC config's ScadaApiPrefix = http://127.0.0.1:<port>/scada/). The readings come from the machines, so
// it answers from the readings of the Scada:Readings setting (assetCode, workOrder, comTotal1..8): each asked
// asset of the work order that has a reading; none without.
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json.Linq;

namespace OutsideServers
{
    public class Scada
    {
        private readonly IConfiguration _config;

        public Scada(IConfiguration config)
        {
            _config = config;
        }

        public void Map(WebApplication app) => app.MapPost("/scada/Sl/MomDeductItem", this.DeductItem);

        private async Task DeductItem(HttpContext context)
        {
            var asked = (await Program.ReadJson(context) as JArray)?.OfType<JObject>().ToList();
            if (asked == null)
            {
                await Program.WriteJson(context, new JObject { ["Status"] = false, ["Message"] = "请求应为数采表与工单的列表", ["Result"] = new JArray() });
                return;
            }
            var readings = Program.Objects(_config.GetSection("Scada:Readings"))
                .Where(r => asked.Any(a => (string)a["assetCode"] == (string)r["assetCode"] && (string)a["workOrder"] == (string)r["workOrder"]));
            await Program.WriteJson(context, new JObject { ["Status"] = true, ["Message"] = "", ["Result"] = new JArray(readings) });
        }
    }
}
