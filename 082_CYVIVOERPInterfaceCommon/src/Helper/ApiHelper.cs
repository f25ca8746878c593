/*
 * Sends JSON requests to one configured web API endpoint and turns the replies into typed objects.
 * Post<T>(WebApiRequest) wraps each raw parameter as a WebApiMethodParameter and hands off to the
 * string-based Post<T>. That overload builds a WebApiRequest, serializes it and calls the
 * protected Post. The protected Post sends the text through HttpHelper and deserializes the body
 * into a WebApiResponse. ApiUrl must be set before any call, and after a successful call through
 * the first overload, Context holds the context the server returned.
 */
using System;
using System.Collections.Specialized;
using System.Net;

namespace CYVIVO.ERPInterface.Common.Helper
{
    /// <summary>
    /// WebApi调用
    /// </summary>
    public class ApiHelper
    {
        /// <summary>
        /// Content type that the typed Post overload passes on to the transport call.
        /// </summary>
        private const string contentType = "application/json";

        /// <summary>
        /// 接口地址
        /// </summary>
        public string ApiUrl { get; set; }

        /// <summary>
        /// 是否打印日志
        /// </summary>
        public bool ApiIsDebug { get; set; }

        /// <summary>
        /// 接口链接过期时间
        /// </summary>
        public int ApiExpired { get; set; }

        /// <summary>
        /// 传输或者返回的参数
        /// </summary>
        public HybridDictionary Context { get; set; }

        /// <summary>
        /// WebApi请求(内容格式JSON)
        /// 需引用：Newtonsoft
        /// </summary>
        /// <typeparam name="T">响应结果集中的模型类型</typeparam>
        /// <param name="apiRequest">WebApi请求参数模型</param>
        /// <returns>反序列化成模型对象</returns>
        public T Post<T>(WebApiRequest apiRequest)
        {
            if (string.IsNullOrWhiteSpace(this.ApiUrl))
            {
                throw new ArgumentNullException(nameof(this.ApiUrl));
            }

            if (apiRequest == null)
            {
                throw new ArgumentNullException(nameof(apiRequest));
            }

            // Each element of apiRequest.Parameters is wrapped as a WebApiMethodParameter, and a
            // fresh WebApiRequest is built from ApiType, Method, these wrappers and Context alone.
            WebApiResponse webApiResponse = Post<T>(apiRequest.ApiType, apiRequest.Method, GetParams(apiRequest.Parameters), apiRequest.Context);
            // A failure reported by the server and a transport error caught in the protected Post
            // both surface here as a PlatformException carrying the response message.
            if (webApiResponse.Success == false)
            {
                throw new PlatformException(webApiResponse.Message);
            }

            // Context is replaced only on success, so after a failure it still holds the value
            // from the previous call.
            Context = webApiResponse.Context;
            // Result is serialized back to JSON and read again as T, which yields a T whatever
            // concrete object Result holds.
            return webApiResponse.Result.ToJsonString().ToJsonObject<T>();
        }

        public WebApiRequest ProcessPatameters(string ApiType, string Method, CYVIVO.DataPortal.ApiMethodParameter[] parameters, HybridDictionary context)
        {
            // A null context becomes an empty HybridDictionary, so the serialized request always
            // carries a Context object.
            var request = new WebApiRequest
            {
                ApiType = ApiType,
                Parameters = parameters,
                Method = Method,
                Context = context ?? new HybridDictionary(),
            };
            return request;
        }

        /// <summary>
        /// 将参数转化成方法参数
        /// </summary>
        /// <param name="parameters">方法参数</param>
        /// <returns>WebApi方法参数集</returns>
        public WebApiMethodParameter[] GetParams(params object[] parameters)
        {
            // One wrapper is made per argument, in the same order; an empty argument list yields
            // an empty array.
            WebApiMethodParameter[] arr = new WebApiMethodParameter[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                object value = parameters[i];
                arr[i] = new WebApiMethodParameter
                {
                    Value = value
                };
            }
            return arr;
        }

        /// <summary>
        /// WebApi请求(内容格式JSON)
        /// 需引用：Newtonsoft
        /// </summary>
        /// <typeparam name="T">响应结果集中的模型类型</typeparam>
        /// <param name="ApiType">WebApi控制器类型</param>
        /// <param name="Method">WebApi控制器方法</param>
        /// <param name="Parameters">WebApi控制器方法参数</param>
        /// <param name="Context">WebApi上下文</param>
        /// <returns>反序列化成模型对象</returns>
        public WebApiResponse Post<T>(string ApiType, string Method, WebApiMethodParameter[] Parameters, HybridDictionary Context)
        {
            // These checks sit outside the try, so argument errors reach the caller without being
            // logged.
            if (this.ApiUrl.IsNullOrWhiteSpace())
            {
                throw new ArgumentNullException("ApiUrl");
            }

            if (ApiType.IsNullOrWhiteSpace())
            {
                throw new ArgumentNullException("ApiType");
            }

            if (Method.IsNullOrWhiteSpace())
            {
                throw new ArgumentNullException("Method");
            }

            WebApiResponse webApiResponse = new WebApiResponse();
            try
            {
                WebApiRequest request = this.ProcessPatameters(ApiType, Method, Parameters, Context);
                string requestJson = request.ToJsonString();
                // The protected Post does not throw on a transport or parse failure; it returns
                // Success false with the exception message instead.
                webApiResponse = this.Post(this.ApiUrl, requestJson, contentType);
                if (webApiResponse.Success == true)
                {
                    request.Context = webApiResponse.Context;
                    // On success, Result is normalized to T by a JSON round trip, so a loosely
                    // typed Result becomes an instance of T.
                    webApiResponse.Result = webApiResponse.Result.ToJsonString().ToJsonObject<T>();
                }
            }
            catch (Exception ex)
            {
                // An error thrown while serializing or converting is logged, then rethrown wrapped
                // in a new Exception with the same message.
                CYVIVO.Logging.LogManager.Logger.Error("WebApi请求异常，信息：", ex);
                throw new Exception(ex.Message, ex);
            }

            return webApiResponse;
        }
        #region 基础轮子

        public virtual string ContentType { get; set; } = "application/json";

        /// <summary>
        /// Post请求数据(内容格式JSON)
        /// 解析后返回WebApiResponse，可反序列化成模型对象
        /// </summary>
        /// <param name="url">接口请求的地址</param>
        /// <param name="parameters">序列化的JSON数据</param>
        /// <returns>解析后返回WebApiResponse，可反序列化成模型对象</returns>
        protected WebApiResponse Post(string url, object parameters, string contentType = "application/json",WebHeaderCollection webHeaderCollection = null)
        {
            // Created first, so the catch block below has an object to mark as failed.
            WebApiResponse webApiResponse = new WebApiResponse();

            if (string.IsNullOrWhiteSpace(url))
            {
                throw new ArgumentNullException(nameof(url));
            }

            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            try
            {
                HttpHelper.HttpResult result = HttpHelper.Post(url, parameters,contentType,webHeaderCollection);
                // When the HTTP call reports an exception, its message becomes the response
                // message and the body is not read.
                if (result.Exception != null)
                {
                    webApiResponse.Success = false;
                    webApiResponse.Message = result.Exception.Message;
                }
                else
                {
                    // The whole body is read as text and must be JSON for a WebApiResponse; a
                    // parse error goes to the catch below, which marks the empty response from the
                    // start as failed.
                    webApiResponse = new System.IO.StreamReader(result.Result).ReadToEnd().ToJsonObject<WebApiResponse>();
                }
            }
            catch (Exception ex)
            {
                webApiResponse.Success = false;
                webApiResponse.Message = ex.Message;
            }
            return webApiResponse;
        }
        #endregion
    }
}
