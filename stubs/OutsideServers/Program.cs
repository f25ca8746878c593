// Stand-in for the outside servers that the parts call and that nothing on this machine answers:
// one ASP.NET Core program on 127.0.0.1 that answers only the calls the parts make and keeps what they
// post. Each file says which server it stands in for; the paths under which they answer are:
//   /k3/        the ERP's web API (K3Cloud.cs)          /feishu/open-apis/  FeiShu (FeiShu.cs)
//   /portal/api the supplier portal (Portal.cs)          /es/                Elasticsearch (Elasticsearch.cs)
//   /oa/ /srm/ /security/  OA, SRM sign-on, anti-counterfeit codes (OaSrmSecurity.cs)
//   /scada/     the SCADA data collection (Scada.cs)     /print/api/invoke   a station's print client (PrintClient.cs)
//   /push       the app push service (AppPush.cs)
//   SMTP on its own port (MailServer.cs); the log pipeline from Redis to the search index (LogPipeline.cs).
// Settings: outsideservers.json beside the program (accounts and the data the servers hold), overridable on
// the command line (--Port=5090). Tests build it in-process with Build(args, overrides) on port 0.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace OutsideServers
{
    public static class Program
    {
        public static void Main(string[] args) => Build(args).Run();

        /// <summary>
        /// The program with every stand-in mapped; overrides are added after the settings file and the command line
        /// </summary>
        public static WebApplication Build(string[] args, IDictionary<string, string> overrides = null)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Configuration.AddJsonFile("outsideservers.json", optional: true).AddCommandLine(args ?? new string[0]);
            if (overrides != null) builder.Configuration.AddInMemoryCollection(overrides);
            builder.WebHost.UseUrls("http://127.0.0.1:" + builder.Configuration.GetValue("Port", 5090));
            builder.Services.AddSingleton<K3Cloud>().AddSingleton<FeiShu>().AddSingleton<Portal>().AddSingleton<Elasticsearch>()
                .AddSingleton<OaSrmSecurity>().AddSingleton<Scada>().AddSingleton<PrintClient>().AddSingleton<AppPush>().AddSingleton<MailServer>()
                .AddHostedService(sp => sp.GetRequiredService<MailServer>()).AddHostedService<LogPipeline>();

            var app = builder.Build();
            app.Services.GetRequiredService<K3Cloud>().Map(app);
            app.Services.GetRequiredService<FeiShu>().Map(app);
            app.Services.GetRequiredService<Portal>().Map(app);
            app.Services.GetRequiredService<Elasticsearch>().Map(app);
            app.Services.GetRequiredService<OaSrmSecurity>().Map(app);
            app.Services.GetRequiredService<Scada>().Map(app);
            app.Services.GetRequiredService<PrintClient>().Map(app);
            app.Services.GetRequiredService<AppPush>().Map(app);
            return app;
        }

        internal static async Task<string> ReadBody(HttpContext context)
        {
            using var reader = new StreamReader(context.Request.Body, Encoding.UTF8);
            return await reader.ReadToEndAsync();
        }

        internal static async Task<JToken> ReadJson(HttpContext context)
        {
            var body = await ReadBody(context);
            return string.IsNullOrWhiteSpace(body) ? new JObject() : Parse(body);
        }

        /// <summary>
        /// JSON as sent: dates stay text
        /// </summary>
        internal static JToken Parse(string json)
        {
            using var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
            return JToken.ReadFrom(reader);
        }

        internal static Task WriteJson(HttpContext context, object value, int status = 200)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            return context.Response.WriteAsync(value is JToken token ? token.ToString(Formatting.None) : JsonConvert.SerializeObject(value));
        }

        /// <summary>
        /// A list of JSON objects from a settings section (each child's keys and values)
        /// </summary>
        internal static List<JObject> Objects(IConfiguration section)
        {
            var list = new List<JObject>();
            foreach (var child in section.GetChildren())
            {
                var item = new JObject();
                foreach (var field in child.GetChildren()) item[field.Key] = field.Value;
                list.Add(item);
            }
            return list;
        }
    }
}
