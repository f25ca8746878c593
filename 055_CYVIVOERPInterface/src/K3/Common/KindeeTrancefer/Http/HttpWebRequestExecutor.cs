/*
 * Posts one ERP call as a JSON envelope to a path relative to the configured Erp.BaseUrl and
 * parses the reply into ErpResult. A new handler and client are created and disposed for every
 * call, so cookies carry over only through StaticCookieStore. The call blocks the current thread
 * on the asynchronous send and read.
 */
using System;
using System.Net.Http;
using System.Text;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.ERPInterface.K3.Common.KindeeTrancefer.Http;
using ErpResult = CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult;

namespace CYVIVO.ERPInterface.K3.Common.KindeeTrancefer.Http
{
    public class HttpWebRequestExecutor : IErpRequestExecutor
    {
        public ErpResult SendRequest(string url, string content, Action<Exception> action = null)
        {
            using (HttpClientHandler handler = new CookieHttpClientHandler())
            {
                using (HttpClient client = HttpClientFactory.Create(handler))
                {
                    // A request running longer than ten minutes fails and goes through the catch
                    // below.
                    client.Timeout = TimeSpan.FromMinutes(10);

                    JObject stringContent = new JObject();
                    stringContent.Add("format", 1);
                    stringContent.Add("useragent", "ApiClient");
                    stringContent.Add("rid", Guid.NewGuid().ToString().GetHashCode().ToString());
                    // content is added as a JSON string, so the already-serialized parameters
                    // appear escaped inside this envelope rather than as nested JSON.
                    stringContent.Add("parameters", content);
                    stringContent.Add("timestamp", DateTime.Now);
                    stringContent.Add("v", "1.0");

                    StringContent jsonContent = new StringContent(stringContent.ToString(), Encoding.UTF8, "application/json");

                    try
                    {
                        //将url中的host替换
                        var host = AppRuntime.Config.Get<string>("Erp.BaseUrl");
                        // PostAsync resolves url against this base address; a relative path such
                        // as a route is appended to it, while an absolute url replaces it.
                        client.BaseAddress = new Uri(host);
                        HttpResponseMessage response = client.PostAsync(url, jsonContent).Result;

                        // A non-success status throws here, so the body is not parsed and the
                        // exception reaches the callback and is rethrown.
                        response.EnsureSuccessStatusCode();

                        string resultContent = response.Content.ReadAsStringAsync().Result;
                        ErpResult erpResult = JsonConvert.DeserializeObject<ErpResult>(resultContent);

                        return erpResult;
                    }
                    catch (Exception ex)
                    {
                        // The callback sees the exception before it propagates; Operation.DoUpload
                        // passes none, so there the exception is only rethrown.
                        action?.Invoke(ex);
                        throw ex;
                    }
                }
            }
        }
    }
}
