using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using CYVIVO.AspNetCore.WorkFlow.Extensions;
using CYVIVO.Configuration;
using CYVIVO.DataPortal;
using CYVIVO.Serialization;
using Elsa;
using Microsoft.Extensions.DependencyInjection;

namespace CYVIVO.Server
{
    /// <summary>
    /// 服务器的启动：读取设置，初始化模块，在 127.0.0.1 上提供数据门户
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        /// <summary>
        /// 创建服务器：/api 按名称调用API（JSON），/DataPortal 执行客户端代理转来的方法
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                Args = args,
                ContentRootPath = AppContext.BaseDirectory
            });
            AppRuntime.Config = new AppConfig(builder.Configuration);
            AppRuntime.Service.Register<Microsoft.Extensions.Configuration.IConfiguration>(builder.Configuration);
            builder.WebHost.UseUrls("http://127.0.0.1:" + AppRuntime.Config.Get("Server.Port", 5080));

            builder.Services.AddEndpointsApiExplorer().AddSwaggerGen();

            var app = builder.Build();
            // This must run before the module lookup below, because Start is what fills
            // AppRuntime.App.Modules.
            new ServerApp().Start();
            // 068：工作流引擎登记到服务容器，其中间件加到应用上
            AddWorkflowEngine(builder.Configuration);
            // Single throws at startup unless exactly one workflow module was initialized.
            AppRuntime.App.Modules.OfType<CYVIVO.AspNetCore.WorkFlow.Module>().Single().ConfigureExtension(app, app.Environment, app.Configuration);

            var server = new DataPortalServer();
            app.MapPost("/api", async context =>
            {
                // An empty body, or the JSON literal null, gives a blank ApiRequest instead of a
                // null reference.
                var request = JsonConvert.DeserializeObject<ApiRequest>(await ReadBody(context)) ?? new ApiRequest();
                request.Context ??= new System.Collections.Specialized.HybridDictionary();
                // Any ClientIPAddress sent by the client is overwritten with the connection's
                // remote address.
                request.Context["ClientIPAddress"] = context.Connection.RemoteIpAddress?.ToString();
                // Failures are reported through the logging callback, and whatever response Invoke
                // returns is still serialized back to the caller.
                var response = server.Invoke(request, exc => AppRuntime.Logger.Error("API调用失败", exc));
                context.Response.ContentType = "application/json";
                await context.Response.WriteAsync(JsonConvert.SerializeObject(response));
            });
            app.MapPost("/DataPortal", async context =>
            {
                // The body is a JSON string holding base64 text of gzip-compressed serialized
                // bytes, unwrapped in that order; a payload that is not a DataPortalRequest fails
                // the cast.
                var request = (DataPortalRequest)Unzip(JsonConvert.DeserializeObject<string>(await ReadBody(context))).Deserialize();
                request.Context ??= new System.Collections.Specialized.HybridDictionary();
                request.Context["ClientIPAddress"] = context.Connection.RemoteIpAddress?.ToString();
                var response = server.Execute(request, exc => AppRuntime.Logger.Error("数据门户调用失败", exc));
                // The response reverses the compression and encoding but is written as bare base64
                // text, not wrapped in a JSON string as the request is.
                await context.Response.WriteAsync(Zip(response.Serialize()));
            });
            return app;
        }

        /// <summary>
        /// 068 的工作流引擎（持久化设置、各模块的节点）登记到服务容器：应用服务器与调度服务器（其作业与数据同步处理恢复流程）
        /// </summary>
        public static void AddWorkflowEngine(Microsoft.Extensions.Configuration.IConfiguration configuration)
            => AppRuntime.Service.AddElsa(elsa => elsa.AddDataBase(configuration).AddActivitiesFromCyvivoModule().AddActivitiesFromElsaCore());

        private static async Task<string> ReadBody(HttpContext context)
        {
            // The body is read as UTF-8 regardless of any charset the request declares.
            using var reader = new StreamReader(context.Request.Body, Encoding.UTF8);
            return await reader.ReadToEndAsync();
        }

        private static byte[] Unzip(string base64)
        {
            // Convert.FromBase64String throws FormatException for malformed input, and that fails
            // the request.
            using var zipStream = new GZipStream(new MemoryStream(Convert.FromBase64String(base64)), CompressionMode.Decompress);
            using var result = new MemoryStream();
            zipStream.CopyTo(result);
            return result.ToArray();
        }

        private static string Zip(byte[] data)
        {
            using var result = new MemoryStream();
            // leaveOpen keeps result usable; closing the GZipStream first writes its final block,
            // which is why ToArray runs after this using block.
            using (var zipStream = new GZipStream(result, CompressionMode.Compress, true))
                zipStream.Write(data, 0, data.Length);
            return Convert.ToBase64String(result.ToArray());
        }
    }
}
