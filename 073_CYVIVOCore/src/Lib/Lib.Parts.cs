/*
 * Posts a JSON body and blocks until the whole response text is read. It throws when the status is
 * not a success code.
 */
using System;
using System.Net.Http;
using System.Text;

namespace CYVIVO.Core.Lib
{
    /// <summary>
    /// 同步 HTTP 请求：以 JSON 文本作为请求体 POST，返回应答文本；应答失败时抛出异常
    /// </summary>
    public static class HttpRequest
    {
        /// <summary>
        /// One client is shared by every call; a request running past three minutes ends in an
        /// exception.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromMinutes(3) };

        /// <summary>
        /// POST JSON 文本，返回应答体
        /// </summary>
        public static string Post(string url, string json)
        {
            // A null json is sent as an empty body.
            using (var content = new StringContent(json ?? string.Empty, Encoding.UTF8, "application/json"))
            using (var response = Client.PostAsync(url, content).GetAwaiter().GetResult())
            {
                response.EnsureSuccessStatusCode();
                return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
        }
    }
}
