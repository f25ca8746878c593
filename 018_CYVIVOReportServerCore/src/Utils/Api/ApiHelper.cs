/*
 * Sends JSON POST requests to a configured web API and turns the replies into typed results.
 * Callers set ApiUrl and then call a Post<T> overload. The request-object overload converts its
 * parameters and delegates to the string overload, which wraps type, method, parameters and
 * context in a WebApiRequest, serializes it and hands it to the protected Post. That lowest layer
 * turns transport and parsing failures into an unsuccessful WebApiResponse instead of throwing.
 * The request-object overload throws on failure and keeps the reply's context in the Context
 * property.
 */
using CYVIVO.DataPortal;
using CYVIVO.Logging;
using CYVIVO.ReportServerCore.Extensions;
using CYVIVO.ReportServerCore.Utils;
using CYVIVO.ReportServerCore.Utils.Api;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Http;

namespace CYVIVO.ReportServerCore.Utils.Api
{
    /// <summary>
    /// 请求webapi的帮助类
    /// </summary>
    public class ApiHelper
    {
        //传递的参数类型
        private const string contentType = "application/json";

        /// <summary>
        /// 请求地址的URL
        /// </summary>
        public string ApiUrl { get; set; }

        /// <summary>
        /// ws请求是否为debug形式(debug形式时SessionId将不会更新)
        /// </summary>
        public bool ApiIsDebug { get; set; }


        /// <summary>
        /// 会话超时时间
        /// </summary>
        public int ApiExpired { get; set; }
        /// <summary>
        /// 上下文，用于进行一些标识的传递，如SessionId
        /// </summary>
        public System.Collections.Specialized.HybridDictionary Context { get; set; }

        /// <summary>
        /// apiRequest请求
        /// </summary>
        /// 将ApiHelper的公共属性实例化到WebApiRequest进行传递过去
        /// 返回结果进行反序列化并存储到ApiHelper的属性
        /// <returns></returns>
        /// <param name="apiRequest"></param>
        public T Post<T>(WebApiRequest apiRequest)
        {
            // Checked here as well as in the inner overload, so a missing URL fails before any
            // parameter conversion.
            if (string.IsNullOrWhiteSpace(this.ApiUrl))
            {
                throw new ArgumentNullException("ApiUrl");
            }
            if (apiRequest == null)
            {
                throw new ArgumentNullException("apiRequest");
            }
            string apiType = apiRequest.ApiType;
            string method = apiRequest.Method;
            // Parameters that are already WebApiMethodParameter are passed on as they are; any
            // other element is copied, name and value, into a new WebApiMethodParameter.
            WebApiResponse webApiResponse = Post<T>(apiType, method, Array.ConvertAll(apiRequest.Parameters, p => p as WebApiMethodParameter ?? new WebApiMethodParameter { Name = p?.Name, Value = p?.Value }), apiRequest.Context);
            // Transport errors and server-reported failures both arrive as Success false and
            // become a PlatformException with the response message.
            if (!webApiResponse.Success)
            {
                throw new PlatformException(webApiResponse.Message);
            }
            // The reply's context replaces Context, so a caller can read values such as a session
            // id and pass them into a later request; this overload itself sends
            // apiRequest.Context, not this property.
            Context = webApiResponse.Context;
            // Result already holds a T from the inner overload, and it is round-tripped through
            // JSON once more to return it as T.
            return webApiResponse.Result.ToJsonString().ToJsonObject<T>();
        }

        /// <summary>
        /// 创建一个封装了调用函数中必要的参数的对象.(对象中并没有请求地址)
        /// </summary>
        /// ApiHelper使用了设置了属性，然后再进行请求。这样避免方法过多。
        /// <param name="ApiType"></param>
        /// <param name="Method"></param>
        /// <param name="parameters"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public WebApiRequest ProcessPatameters(string ApiType, string Method, CYVIVO.DataPortal.ApiMethodParameter[] parameters, System.Collections.Specialized.HybridDictionary context)
        {
            // A null context becomes an empty dictionary, so the serialized request always carries
            // a context object; parameters are stored as given, null included.
            WebApiRequest webApiRequest = new WebApiRequest
            {
                ApiType = ApiType,
                Parameters = parameters,
                Method = Method,
                Context = context ?? new HybridDictionary()
            };
            return webApiRequest;
        }

        /// <summary>
        /// 将参数赋值给WebApiMethodParameter
        /// </summary>
        public WebApiMethodParameter[] GetParams(params object[] parameters)
        {
            // Each value becomes one parameter with only Value set, so GetParams(1, "a") gives two
            // unnamed parameters with values 1 and "a", and no arguments give an empty array.
            WebApiMethodParameter[] list = new WebApiMethodParameter[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                object value = parameters[i];
                list[i] = new WebApiMethodParameter
                {
                    Value = value
                };
            }
            return list;
        }

        /// <summary>
        /// 使用HttpHelper的帮助类发送请求到api
        /// </summary>
        /// <param name="ApiType"></param>
        /// <param name="Method"></param>
        /// <param name="Context"></param>
        /// <returns></returns>
        public WebApiResponse Post<T>(string ApiType, string Method, WebApiMethodParameter[] Parameters, HybridDictionary Context)
        {
            // param Method:指定了请求的方法
            // param Parameters:指定了请求参数（有什么参数，参数类型是什么。传递请求参数的类普通方法，转为JSON的数据结构。
            if (ApiUrl.IsNullOrWhiteSpace())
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
            // The argument checks sit outside the try, so they reach the caller as
            // ArgumentNullException rather than as the wrapped Exception below.
            try
            {
                // 将参数进行整理封装
                var request = ProcessPatameters(ApiType, Method, Parameters, Context);

                // 将整理封装好的参数序列化
                var jsonRequest = request.ToJsonString();

                // 发送请求
                var webApiResponse = Post(ApiUrl, jsonRequest, contentType, null);

                // On failure the response is returned as received, Result included, and the caller
                // decides whether to throw.
                if (webApiResponse.Success)
                {
                    // 请求成功后存储返回的上下文
                    request.Context = webApiResponse.Context;
                    // 响应结果存储的数据类型是嵌套的类。
                    //序列化并恢复为JSON格式
                    webApiResponse.Result = webApiResponse.Result.ToJsonString().ToJsonObject<T>();

                }

                return webApiResponse;

            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("WebApi请求异常，信息：", ex);
                // After logging, the original exception is rethrown as the inner exception with
                // the same message.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 只执行一个POST请求(将参数注入到HttpHelper中，发送url和parameters到HttpHelper中。调用http工具的POST方式发送请求。)
        /// </summary>
        /// <param name="url"></param>
        /// <param name="parameters"></param>
        /// <param name="contentType"></param>
        /// <param name="webHeaderCollection"></param>
        /// <returns></returns>
        protected WebApiResponse Post(string url, object parameters, string contentType = "application/json", WebHeaderCollection webHeaderCollection = null)
        {
            WebApiResponse webApiResponse = new WebApiResponse();
            if (String.IsNullOrWhiteSpace(url)) throw new ArgumentNullException("url");

            // Here parameters is the already serialized JSON body, not a parameter array.
            if (parameters == null) throw new ArgumentNullException("parameters");
            try
            {
                // HttpHelper reports a failed request through result.Exception, and an exception
                // thrown by the call itself goes to the catch below.
                HttpHelper.HttpResult result = HttpHelper.Post(url, parameters, contentType, webHeaderCollection);
                //根据结果判断成功与否
                //请求无异常，则根据Exception 判断
                // 成功的时候返回的数据UTF8编码内容。
                if (result.Exception != null)
                {
                    webApiResponse.Success = false;
                    webApiResponse.Message = result.Exception.Message;
                }
                else
                {
                    // 将请求成功后的内容解析为JSON对象
                    webApiResponse = new StreamReader(result.Result).ReadToEnd().ToJsonObject<WebApiResponse>();
                }
            }
            catch (Exception ex)
            {
                //如果异常，则返回这个异常。
                // 出现异常通知信息
                webApiResponse.Success = false;
                webApiResponse.Message = ex.Message;
            }
            // 返回信息
            return webApiResponse;
        }

        virtual public string ContentType { get; set; } = "application/json";
    }
}
