/*
 * Sends HTTP GET and POST requests through a shared singleton whose fields hold the current
 * request's target, referer, method and body. Each public overload writes those fields under one
 * lock, then calls a private sender that builds an HttpWebRequest from them, so the fields must be
 * set before the sender runs. The two senders differ only in the POST content type, form-encoded
 * or JSON. All requests on an instance share one cookie container and a 10-second timeout. For
 * https, a certificate callback accepts only certificates with no policy errors.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.Text;
using System.Threading;
using System.IO;

namespace CYVIVO.Core.QyWechat
{
    /// <summary>
    /// http工具类
    /// </summary>
    public class HttpUtil
    {
        /// <summary>单列实例</summary>
        public static readonly HttpUtil Instance = new HttpUtil();

        /// <summary>
        /// cookie容器
        /// </summary>
        protected CookieContainer craboCookie = new CookieContainer();

        /// <summary>请求同步锁</summary>
        private readonly object __RequestLock__ = new object();

        /// <summary>URL地址</summary>
        protected string __Uri__ = null;
        /// <summary>URL地址</summary>
        protected string __Referer__ = null;
        /// <summary>请求头</summary>
        protected string __Headers__ = null;
        /// <summary>
        /// 返回内容数据类型
        /// </summary>
        protected string __Accept__ = "image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, application/x-shockwave-flash, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, */*";
        /// <summary>请求方式</summary>
        protected string __Method__ = null;
        /// <summary>POST数据</summary>
        protected string __Data__ = null;
        /// <summary>数据编码</summary>
        protected string __CharacterSet__ = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public HttpUtil()
        {
            // CharacterSet names the encoding both senders use for the POST body. Changing it on
            // Instance affects every later caller.
            this.__CharacterSet__ = "UTF-8";
        }

        /// <summary>
        /// get请求方式
        /// </summary>
        /// <param name="requestUriString"></param>
        /// <param name="requestReferer"></param>
        /// <returns></returns>
        public HttpWebResponse OpenRequest(string requestUriString, string requestReferer)
        {
            // The overloads store the request in shared instance fields, and OpenRequest() reads
            // them back. The lock keeps concurrent calls through Instance from mixing their values.
            lock (__RequestLock__)
            {
                __Uri__ = requestUriString;
                __Referer__ = requestReferer;
                // The GET overload leaves __Data__ from any earlier POST in place. The sender
                // ignores it, because it writes a body only when the method is POST.
                __Method__ = "GET";
                return OpenRequest();
            }
        }

        /// <summary>
        /// post请求方式（默认使用[application/x-www-form-urlencoded]模式）
        /// </summary>
        /// <param name="requestUriString"></param>
        /// <param name="requestReferer"></param>
        /// <param name="requestData"></param>
        /// <returns></returns>
        public HttpWebResponse OpenRequest(string requestUriString, string requestReferer, string requestData)
        {
            lock (__RequestLock__)
            {
                __Uri__ = requestUriString;
                __Referer__ = requestReferer;
                // The body is encoded with CharacterSet inside the sender. A null requestData
                // makes Encoding.GetBytes throw ArgumentNullException before anything is sent.
                __Data__ = requestData;
                __Method__ = "POST";
                return OpenRequest();
            }
        }

        /// <summary>
        /// post请求方式（使用[application/json]模式）
        /// </summary>
        /// <param name="requestUriString"></param>
        /// <param name="requestReferer"></param>
        /// <param name="requestData"></param>
        /// <returns></returns>
        public HttpWebResponse OpenRequestJson(string requestUriString, string requestReferer, string requestData)
        {
            lock (__RequestLock__)
            {
                __Uri__ = requestUriString;
                __Referer__ = requestReferer;
                __Data__ = requestData;
                __Method__ = "POST";
                // The field setup matches the form POST; only the sender differs, and it sets the
                // JSON content type.
                return OpenRequestJson();
            }
        }
       
        /// <summary>
        /// post请求具体方法
        /// </summary>
        /// <returns></returns>
        private HttpWebResponse OpenRequest()
        {
            // The as cast yields null for schemes that WebRequest.Create maps to other request
            // types, so only http and https URIs get past the next line. A null __Uri__ throws
            // ArgumentNullException inside Create.
            var request = WebRequest.Create(__Uri__) as HttpWebRequest;
            request.AllowAutoRedirect = true;
            // The prefix test ignores case, so an address starting with HTTPS also installs the
            // callback and switches the request to HTTP/1.0.
            if (__Uri__.StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                //这一句一定要写在创建连接的前面。使用回调的方法进行证书验证。
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                request.ProtocolVersion = HttpVersion.Version10;
            }
            // Timeout is in milliseconds, so 10000 allows 10 seconds for GetRequestStream and
            // GetResponse. When it expires, a WebException is raised.
            request.Timeout = 10000;
            request.Method = __Method__;
            request.Accept = __Accept__;
            request.UserAgent = null;
            // The instance's cookie container is reused, so cookies set by one response go out
            // with later requests through the same instance.
            request.CookieContainer = this.craboCookie;
            request.Referer = __Referer__;
            request.Method = __Method__;

            if (__Method__ == "POST")
            {
                request.ContentType = "application/x-www-form-urlencoded";
                // ContentLength is the byte count after encoding, not the string length. In UTF-8,
                // each Chinese character adds 3 bytes.
                var buffer = System.Text.Encoding.GetEncoding(this.CharacterSet).GetBytes(__Data__);
                request.ContentLength = buffer.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(buffer, 0, buffer.Length);
                    stream.Close();
                }
            }
            // HttpWebRequest raises WebException for error status codes and network failures, so a
            // response that does come back has a non-error status. It is left open for the caller
            // to read and dispose.
            HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            
            return response;
        }
        /// <summary>
        /// post请求具体方法
        /// </summary>
        /// <returns></returns>
        private HttpWebResponse OpenRequestJson()
        {
            var request = WebRequest.Create(__Uri__) as HttpWebRequest;
            request.AllowAutoRedirect = true;
            if (__Uri__.StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                //这一句一定要写在创建连接的前面。使用回调的方法进行证书验证。
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                request.ProtocolVersion = HttpVersion.Version10;
            }
            request.Timeout = 10000;
            request.Method = __Method__;
            request.Accept = __Accept__;
            request.UserAgent = null;
            request.CookieContainer = this.craboCookie;
            request.Referer = __Referer__;
            request.Method = __Method__;

            if (__Method__ == "POST")
            {
                // The only difference from the form sender: the body is declared as
                // application/json.
                request.ContentType = "application/json";
                var buffer = System.Text.Encoding.GetEncoding(this.CharacterSet).GetBytes(__Data__);
                request.ContentLength = buffer.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(buffer, 0, buffer.Length);
                    stream.Close();
                }
            }
            HttpWebResponse response = request.GetResponse() as HttpWebResponse;

            return response;
        }
        /// <summary>
        /// 证书验证回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="errors"></param>
        /// <returns></returns>
        public bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            // Because it is assigned to ServicePointManager, the callback applies to later https
            // requests across the process, not just this instance. Returning false makes the
            // request fail with a WebException.
            return errors == SslPolicyErrors.None; //仅接受校验通过的证书
        }

        /// <summary>
        /// URL地址
        /// </summary>
        public string RequestUriString
        {
            // Setting RequestUriString has no lasting effect on requests, because every overload
            // overwrites __Uri__ before sending.
            get { return __Uri__; }
            set { __Uri__ = value; }
        }

        /// <summary>
        /// 返回内容数据类型
        /// </summary>
        public string Accept
        {
            get { return __Accept__; }
            set { __Accept__ = value; }
        }

        /// <summary>
        /// 数据编码
        /// </summary>
        public string CharacterSet
        {
            get { return __CharacterSet__; }
            set { __CharacterSet__ = value; }
        }



    }
}
