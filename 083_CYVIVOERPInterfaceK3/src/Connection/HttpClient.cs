/*
 * Sends a JSON POST to a configurable URL and returns the response body as text, blocking until
 * the reply arrives. All instances share one static client, handler and cookie container. Cookies
 * set by any response, such as a login session, therefore go with later requests from any instance
 * in the process. Both public methods route through Send, and the FeiShu variant only adds an
 * Authorization header.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace CYVIVO.ERPInterface.K3.Connection
{
    /// <summary>
    /// 接口调用的 HTTP 客户端：以 JSON 把 Content POST 到 Url，返回响应文本。
    /// 登录得到的会话 Cookie 存在共用的 Cookie 容器里，新建的实例也带着它，所以登录后新建实例即可继续调用。
    /// </summary>
    public class HttpClient
    {
        /// <summary>
        /// Static, so the cookies outlive each instance and are shared by every caller in the
        /// process.
        /// </summary>
        private static readonly CookieContainer Cookies = new CookieContainer();

        private static readonly System.Net.Http.HttpClient Client = new System.Net.Http.HttpClient(
            new HttpClientHandler { CookieContainer = Cookies, UseCookies = true })
        {
            // Because the client is shared, this ten-minute timeout applies to every request. A
            // call that takes longer causes SendAsync to throw.
            Timeout = TimeSpan.FromMinutes(10)
        };

        /// <summary>
        /// 请求地址
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 请求内容（JSON）
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 飞书接口的授权头（如 "Bearer xxx"）；为空时不带授权头
        /// </summary>
        public string FeiShuToken { get; set; }

        /// <summary>
        /// POST 请求，带会话 Cookie
        /// </summary>
        public string AsyncRequest()
        {
            // Passing null to Send means no Authorization header is added.
            return this.Send(null);
        }

        /// <summary>
        /// 飞书接口的 POST 请求，带授权头
        /// </summary>
        public string FeiShuAsyncRequest()
        {
            return this.Send(this.FeiShuToken);
        }

        private string Send(string authorization)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Post, this.Url))
            {
                // A null Content is sent as an empty JSON body rather than throwing.
                request.Content = new StringContent(this.Content ?? string.Empty, Encoding.UTF8, "application/json");
                // A null or empty token skips the header, so FeiShuAsyncRequest without a token
                // behaves like AsyncRequest.
                if (!string.IsNullOrEmpty(authorization))
                {
                    request.Headers.TryAddWithoutValidation("Authorization", authorization);
                }
                using (var response = Client.SendAsync(request).GetAwaiter().GetResult())
                {
                    // The body is read as text whatever the status code. Callers learn of a
                    // failure only from the returned content.
                    return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                }
            }
        }
    }
}
