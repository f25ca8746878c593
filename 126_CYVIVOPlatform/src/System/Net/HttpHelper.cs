/*
 * Sends synchronous HTTP requests through one shared HttpClient and never throws for transport
 * failures. Post turns its argument into request content and delegates to Send, and Get delegates
 * directly. Send blocks on the async calls and copies the status, every response header and the
 * fully buffered body into an HttpResult. Any exception, or a non-success status, is stored in
 * HttpResult.Exception for the caller to inspect. GetEncodingFromHeaders lets callers pick the
 * charset for decoding the returned stream, with DefaultEncoding as the fallback.
 */
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace System.Net
{
    /// <summary>
    /// 同步的 HTTP 请求帮助类：发送请求并把应答体、应答头和异常放在 <see cref="HttpResult"/> 中返回，传输错误不抛出
    /// </summary>
    public static class HttpHelper
    {
        /// <summary>
        /// A single instance is shared by every request so that connections are reused; its
        /// three-minute timeout applies to each call, and a timeout ends up in
        /// HttpResult.Exception.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromMinutes(3) };

        /// <summary>
        /// 应答没有声明字符集时使用的编码
        /// </summary>
        public static Encoding DefaultEncoding { get; set; } = Encoding.UTF8;

        /// <summary>
        /// 一次请求的结果
        /// </summary>
        public class HttpResult
        {
            /// <summary>应答体（已读入内存，位置在开头）；失败时可能为 null</summary>
            public Stream Result { get; set; }

            /// <summary>应答头（含内容头）</summary>
            public WebHeaderCollection Header { get; set; } = new WebHeaderCollection();

            /// <summary>应答体的字节数</summary>
            public long ContentLength { get; set; }

            /// <summary>HTTP 状态码；未得到应答时为 0</summary>
            public HttpStatusCode StatusCode { get; set; }

            /// <summary>传输异常，或状态码不表示成功时的异常；成功时为 null</summary>
            public Exception Exception { get; set; }
        }

        /// <summary>
        /// POST 请求：字符串参数原样发送，字节数组按原始字节发送，其它对象序列化为 JSON
        /// </summary>
        public static HttpResult Post(string url, object parameters, string contentType = "application/json", WebHeaderCollection webHeaderCollection = null)
        {
            HttpContent content;
            // Byte arrays are sent untouched; a string is sent as it is, and any other object is
            // serialized with JsonConvert before being encoded with DefaultEncoding.
            if (parameters is byte[] bytes) content = new ByteArrayContent(bytes);
            else content = new StringContent(parameters as string ?? JsonConvert.SerializeObject(parameters), DefaultEncoding);
            // This replaces the whole Content-Type header, including the charset StringContent had
            // set. An invalid contentType makes Parse throw here, outside Send's try block, so
            // that error reaches the caller instead of the result.
            content.Headers.ContentType = MediaTypeHeaderValue.Parse(string.IsNullOrEmpty(contentType) ? "application/json" : contentType);
            // This restores the charset lost on the line above unless the caller's content type
            // named one. For example, "application/json" becomes "application/json;
            // charset=utf-8". Byte content gets no charset.
            if (content.Headers.ContentType.CharSet == null && !(parameters is byte[])) content.Headers.ContentType.CharSet = DefaultEncoding.WebName;
            return Send(HttpMethod.Post, url, content, webHeaderCollection);
        }

        /// <summary>
        /// GET 请求
        /// </summary>
        public static HttpResult Get(string url, WebHeaderCollection webHeaderCollection = null)
        {
            return Send(HttpMethod.Get, url, null, webHeaderCollection);
        }

        /// <summary>
        /// 从应答头的 Content-Type 中取字符集名；没有声明时为 null
        /// </summary>
        public static string GetEncodingFromHeaders(WebHeaderCollection headers)
        {
            var contentType = headers?["Content-Type"];
            if (string.IsNullOrEmpty(contentType)) return null;
            // Accepts an optional quote and spaces around "=", so both "text/html; charset=utf-8"
            // and "text/html; charset = \"utf-8\"" yield "utf-8".
            var match = Regex.Match(contentType, @"charset\s*=\s*""?([^;""\s]+)", RegexOptions.IgnoreCase);
            return match.Success ? match.Groups[1].Value : null;
        }

        private static HttpResult Send(HttpMethod method, string url, HttpContent content, WebHeaderCollection headers)
        {
            var result = new HttpResult();
            try
            {
                using (var request = new HttpRequestMessage(method, url) { Content = content })
                {
                    if (headers != null)
                    {
                        // Each header is tried on the request first; headers the request
                        // collection refuses, such as Content-Type, go on the content instead, and
                        // for GET there is no content, so they are dropped.
                        foreach (string key in headers.AllKeys)
                        {
                            var value = headers[key];
                            if (!request.Headers.TryAddWithoutValidation(key, value))
                                request.Content?.Headers.TryAddWithoutValidation(key, value);
                        }
                    }
                    // Blocks the calling thread until the response arrives; StatusCode stays 0 if
                    // this throws.
                    using (var response = Client.SendAsync(request).GetAwaiter().GetResult())
                    {
                        result.StatusCode = response.StatusCode;
                        foreach (var h in response.Headers) result.Header[h.Key] = string.Join(",", h.Value);
                        // Content headers are copied after the response headers, so if both have
                        // the same name, the content value wins.
                        foreach (var h in response.Content.Headers) result.Header[h.Key] = string.Join(",", h.Value);
                        var body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                        // The body is fully read into memory, so the stream is positioned at its
                        // start and remains usable after the response is disposed.
                        result.Result = new MemoryStream(body);
                        result.ContentLength = body.LongLength;
                        // A non-success status does not clear Result; the body stays readable, and
                        // the message decodes it with DefaultEncoding regardless of the declared
                        // charset.
                        if (!response.IsSuccessStatusCode)
                            result.Exception = new HttpRequestException($"{(int)response.StatusCode} {response.ReasonPhrase}: {DefaultEncoding.GetString(body)}");
                    }
                }
            }
            catch (Exception ex)
            {
                // Catching everything here is what lets callers test Exception instead of wrapping
                // calls in try/catch.
                result.Exception = ex;
            }
            return result;
        }
    }
}
