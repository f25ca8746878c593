/*
 * Forwards intercepted service calls to a remote data portal over HTTP, and returns or rethrows
 * the remote result. Execute(IInvocation) chooses between running the call locally and
 * RemoteExecute, which records each argument's declared and runtime type and picks a route. Post
 * adds the ambient context, an encrypted identity block and the tenant, then gzips and
 * base64-encodes the request and sends it with TimeoutWebClient. The reply goes the reverse way
 * through GetResponse, and its Success flag decides between returning Data and throwing it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using System.Threading;
using App.DataPortal.Invocation;
using App.Licensing;
using Castle.DynamicProxy;
using Newtonsoft.Json;
using CYVIVO;
using CYVIVO.Context;
using CYVIVO.Diagnostics;
using CYVIVO.Domain;
using CYVIVO.Modules;
using CYVIVO.Reflection;
using CYVIVO.Security;
using CYVIVO.Serialization;
using CYVIVO.Threading;

namespace CYVIVO.DataPortal
{
    /// <summary>
    /// 数据门户客户端
    /// </summary>
    public class DataPortalClient : IDataPortalClient
    {
        /// <summary>
        /// This value is shared by every proxied call. DataPortal.TimeoutMinutes defaults to 30
        /// here, giving 30 × 60000 = 1,800,000 ms unless configured.
        /// </summary>
        private static int _apiTimeoutMillisecond = AppRuntime.Config.Get("DataPortal.TimeoutMinutes", 30) * 60000;

        /// <summary>
        /// 远程执行业务服务方法
        /// </summary>
        public void Execute(IInvocation invocation)
        {
            // The license check runs first, so it also applies to calls that end up running
            // locally.
            LicenseManager.CheckClient();

            // The call runs in-process when not on a client, when the portal mode is Local, or
            // when the target type or method carries IgnoreProxyAttribute.
            if (!AppRuntime.IsOnClient() ||
                AppRuntime.Location.DataPortalMode == DataPortalMode.Local ||
                invocation.TargetType.IsDefined(typeof(IgnoreProxyAttribute)) ||
                invocation.Method.IsDefined(typeof(IgnoreProxyAttribute)))
            {
                invocation.Proceed();
                return;
            }

            try
            {
                this.RemoteExecute(invocation);
            }
            catch (Exception exc)
            {
                // The message names the target type, method, parameter type names and inner
                // message, and the original exception stays attached as the inner exception.
                var types = new object[]
                {
                    invocation.TargetType,
                    invocation.Method.Name,
                    invocation.Method.GetParameters().Select(p => p.ParameterType.Name).Concat(","),
                    exc.Message
                };

                throw new DataPortalException("远程方法 {0}.{1}({2}) 执行失败:{3}".FormatArgs(types), exc);
            }
        }

        /// <summary>
        /// Entry point for calls that return a value. The timeout is in milliseconds, and null
        /// leaves the web request's default in place; a failed response throws its Data as an
        /// exception.
        /// </summary>
        public object Execute(
            Type returnType, string serviceName, string method, Type[] genericArguments, Type[] argumentDeclareTypes,
            object[] arguments, Type[] argumentTypes, int? timeout = default, string route = null)
        {
            var response = this.Post(route, serviceName, method, genericArguments,
                argumentDeclareTypes, arguments, argumentTypes, timeout);

            if (response.Success)
                return response.Data;

            throw response.Data as Exception;
        }

        /// <summary>
        /// 远程执行应用服务方法
        /// </summary>
        private void RemoteExecute(IInvocation invocation)
        {
            // Declared types come from the method signature, while argumentTypes below holds the
            // runtime types, so the server receives both lists in the same order.
            var argumentDeclareTypes =
                invocation.Method.GetParameters().Select(p => p.ParameterType).ToArray();

            var argumentTypes = new List<Type>();

            if (invocation.Arguments != null)
            {
                // 序列化参数类型
                for (var index = 0; index < invocation.Arguments.Length; index++)
                {
                    var arg = invocation.Arguments[index];
                    // A null argument is recorded as typeof(Missing), so argumentTypes keeps one
                    // entry per argument and the indexes still line up.
                    if (arg == null)
                    {
                        argumentTypes.Add(typeof(Missing));
                        continue;
                    }

                    var type = arg.GetType();
                    // A Type argument is sent as its full runtime type name, replacing the value
                    // in invocation.Arguments itself, while its recorded type is the concrete Type
                    // subclass.
                    if (typeof(Type).IsAssignableFrom(type))
                    {
                        argumentTypes.Add(type);
                        invocation.Arguments[index] = TypeHelper.GetRuntimeTypeFullName(arg);
                    }
                    else
                        argumentTypes.Add(type);
                }
            }

            var routeName = this.GetRouteName(invocation);
            // Void methods use the private overload, which only checks Success; other methods
            // store the returned Data in invocation.ReturnValue.
            if (invocation.Method.ReturnType == typeof(void))
            {
                this.Execute(routeName, invocation.TargetType.GetQualifiedName(), invocation.Method.Name,
                    invocation.GenericArguments, argumentDeclareTypes, invocation.Arguments, argumentTypes.ToArray(),
                    _apiTimeoutMillisecond);
            }
            else
                invocation.ReturnValue = this.Execute(
                    invocation.Method.ReturnType, invocation.TargetType.GetQualifiedName(), invocation.Method.Name,
                    invocation.GenericArguments, argumentDeclareTypes, invocation.Arguments, argumentTypes.ToArray(),
                    _apiTimeoutMillisecond, routeName);
        }

        /// <summary>
        /// 获取远程路由名称
        /// </summary>
        /// <param name="invocation">The invocation of the proxied method call.</param>
        /// <returns>路由名称</returns>
        private string? GetRouteName(IInvocation invocation)
        {
            string? routeName = null;

            // For repositories, the route comes from the entity type's assembly ModuleAttribute,
            // and failing that from the entity's namespace.
            if (invocation.InvocationTarget is EntityRepository collectionRepository)
            {
                routeName = collectionRepository.EntityType?.Assembly?
                    .GetCustomAttribute<ModuleAttribute>()?.RouteName;

                if (routeName.IsNullOrEmpty())
                    routeName = this.GetRouteName(collectionRepository.EntityType);
            }
            else
            {
                // Other targets try RouteNameAttribute on the type, then the assembly's
                // ModuleAttribute, then the namespace. The first non-empty value wins, and null
                // makes Post use the master route.
                routeName = invocation.TargetType?
                    .GetCustomAttribute<RouteNameAttribute>()?.Name;

                if (routeName.IsNullOrEmpty())
                    routeName = invocation.TargetType?.Assembly.GetCustomAttribute<ModuleAttribute>()?.RouteName;

                if (routeName.IsNullOrEmpty())
                    routeName = this.GetRouteName(invocation.TargetType);
            }

            return routeName;
        }

        /// <summary>
        /// 获取远程路由名称
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>路由名称</returns>
        private string? GetRouteName(Type type)
        {
            var typeNamespace = type.Namespace;
            // These are case-sensitive substring checks tried top to bottom, and the first match
            // wins. For example, a namespace containing both MES and QMS returns mes.
            if (typeNamespace.Contains("MES"))
                return "mes";
            if (typeNamespace.Contains("WMS") || typeNamespace.Contains("PO"))
                return "wms";
            if (typeNamespace.Contains("APS"))
                return "aps";
            if (typeNamespace.Contains("QMS") || typeNamespace.Contains("IQC") ||
                typeNamespace.Contains("OQC") || typeNamespace.Contains("PQC") ||
                typeNamespace.Contains("PDCA") || typeNamespace.Contains("Recheck"))
                return "qms";
            if (typeNamespace.Contains("SPC"))
                return "spc";
            if (typeNamespace.Contains("EMS"))
                return "ems";

            return null;
        }

        /// <summary>
        /// 远程执行应用服务方法
        /// </summary>
        private void Execute(
            string? route, string serviceName, string method, Type[] genericArguments, Type[] argumentDeclareTypes,
            object[] arguments, Type[] argumentTypes, int? timeout = default)
        {
            var response = this.Post(route, serviceName, method, genericArguments,
                argumentDeclareTypes, arguments, argumentTypes, timeout);

            // Outcome handling matches the public overload, but with no return value: only a
            // failure does anything, by throwing Data as an exception.
            if (!response.Success)
                throw response.Data as Exception;
        }

        /// <summary>
        /// 远程调用数据门户
        /// </summary>
        /// <returns>调用数据门户的返回值</returns>
        private DataPortalResponse Post(
            string? route, string serivceName, string? method, Type[] genericArguments, Type[] argumentDeclareTypes,
            object[] arguments, Type[] argumentTypes, int? timeout)
        {
            // Types travel as names produced by TypeHelper.GetKnownTypeName; a null type array
            // leaves the matching request field null.
            var request = new DataPortalRequest()
            {
                ServiceName = serivceName,
                Method = method,
                MethodGenericArguments = genericArguments?.Select(p => TypeHelper.GetKnownTypeName(p, false))
                    .ToArray(),
                ArgumentDeclareTypes = argumentDeclareTypes?.Select(p => TypeHelper.GetKnownTypeName(p, false))
                    .ToArray(),
                ArgumentTypes = argumentTypes?.Select(p => TypeHelper.GetKnownTypeName(p, false)).ToArray(),
                Arguments = arguments
            };

            // Global context values go out with every request. The server's SetContext reads the
            // encrypted @DataPortalContext entry added next and copies the whole dictionary into
            // its own client context.
            AsyncHelper.SyncContext(DistributionContext.GlobalContext, request.Context);
            // （由于与远端用户不同组织、Principal类型不同等原因Context中组织、Principal等无法序列化，因此需单独为参数赋值序列化）
            request.Context["@DataPortalContext"] = SecurityManager.Encrypt(new DataPortalContext()
            {
                InvOrg = AppRuntime.InvOrg,
                IdentityId = AppRuntime.IdentityId,
                UserId = AppRuntime.Identity.UserId,
                IdentityName = AppRuntime.Identity.Name,
                Culture = Thread.CurrentThread.CurrentCulture.Name
            }.Serialize());

            request.Context["TenantId"] = AppRuntime.TenantId;// 租户管理由客户端传至远程服务

            var data = this.GetPostData(request);

            // The timeout becomes HttpWebRequest.Timeout in milliseconds; null keeps the framework
            // default of 100 seconds.
            using var webClient = new TimeoutWebClient(timeout);

            webClient.Headers.Add(HttpRequestHeader.ContentType, "application/json");
            var url = AppRuntime.Config.Get<string?>("DataPortal.Url");
            // Routing data is repeated in the query string. Example: with no route, service S and
            // method M, the suffix starts ?route=master&s=S&m=M, then adds the organisation and
            // identity.
            url = url + $"?route={route ?? "master"}&s={serivceName}&m={method}&i={AppRuntime.InvOrg}&u={AppRuntime.IdentityId}";
            // The callback is set on the process-wide ServicePointManager, so it applies to HTTPS
            // connections made after this point, not just this one.
            if (url.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase))
                ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult; //添加串联证书验证回调
            var responseBytes = webClient.UploadData(url, "POST", data);

            var response = this.GetResponse(responseBytes);
            // Context values returned by the server are merged into the client context before the
            // caller checks Success, including on failed calls.
            AsyncHelper.SyncContext(response.Context, DistributionContext.ClientContext);

            return response;
        }

        public static bool CheckValidationResult(
            object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            // A certificate is accepted only when the chain and name checks report no SSL policy
            // errors.
            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// 根据http返回的byte[]组装DataPortalResponse
        /// </summary>
        private DataPortalResponse? GetResponse(byte[] bytes)
        {
            try// 对调用http返回的Base64字符解码、解压后,再反序列化得到DataPortalResponse对象
            {
                // The body is bare base64 text, unlike the JSON-quoted string that GetPostData
                // sends. It is decoded as UTF-8, then base64, then gunzipped and deserialized.
                var base64String = Encoding.UTF8.GetString(bytes);

                var result = Convert.FromBase64String(base64String);

                using var rawStream = new MemoryStream(result, 0, result.Length);
                using var gzipStream = new MemoryStream();
                using (var zipStream = new GZipStream(rawStream, CompressionMode.Decompress))
                {
                    zipStream.CopyTo(gzipStream);
                }

                return (DataPortalResponse?)gzipStream.ToArray().Deserialize();
            }
            catch (Exception ex)
            {
                // Any decoding failure logs the raw body and surfaces as a SecurityException,
                // which the interceptor path wraps in a DataPortalException.
                AppRuntime.Logger.Error("响应内容无法反序列化:" + Encoding.UTF8.GetString(bytes), ex);
                throw new CYVIVO.Security.SecurityException("数据门户返回的内容无法反序列化");
            }
        }

        private byte[] GetPostData(DataPortalRequest request)
        {
            var buffer = request.Serialize();

            using var rawStream = new MemoryStream();
            // leaveOpen keeps rawStream usable after the gzip stream is disposed. Disposing
            // flushes the last compressed block, which is why ToArray is read after the using
            // block.
            using (var zipStream = new GZipStream(rawStream, CompressionMode.Compress, true))
            {
                zipStream.Write(buffer, 0, buffer.Length);
            }

            // The base64 text is serialized as a JSON string literal, so the body is the quoted
            // base64 encoded as UTF-8.
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(System.Convert.ToBase64String(rawStream.ToArray())));
        }
    }
}

namespace App.DataPortal.Invocation
{
    using System;
    using System.Net;

    /// <summary>
    /// 包含cookies的WebClient
    /// </summary>
    internal class TimeoutWebClient : WebClient
    {
        /// <summary>
        /// 接收和发送Cookie
        /// </summary>
        private CookieContainer _cookies;

        /// <summary>
        /// 请求超时
        /// </summary>
        public int? Timeout { get; set; }

        /// <summary>
        /// Starts with an empty cookie container, which GetWebRequest attaches to each HTTP request
        /// this client makes.
        /// </summary>
        public TimeoutWebClient()
        {
            this._cookies = new CookieContainer();
        }
        /// <summary>
        /// 带Cookie的WebClient
        /// </summary>
        /// <param name="cookies"></param>
        public TimeoutWebClient(CookieContainer cookies)
        {
            this._cookies = cookies;
        }

        /// <summary>
        /// Cookie容器
        /// </summary>
        public CookieContainer Cookies
        {
            get { return this._cookies; }
            set { this._cookies = value; }
        }

        /// <summary>
        /// 根据超时毫秒数创建WebClient
        /// </summary>
        public TimeoutWebClient(int? timeout)
        {
            // Post creates its client through this constructor; the value is applied per request
            // in GetWebRequest.
            this.Timeout = timeout;
        }

        /// <summary>
        /// 获取Web请求
        /// </summary>
        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address);
            if (request is HttpWebRequest)
            {
                (request as HttpWebRequest).CookieContainer = this._cookies;
                // Expect100Continue is a process-wide setting; with it off, a POST sends its body
                // without waiting for a 100-Continue reply.
                ServicePointManager.Expect100Continue = false;
            }

            // The timeout is in milliseconds; when it is null, the request keeps its own default.
            if (this.Timeout != null)
                request.Timeout = (int)this.Timeout;

            return request;
        }

        /// <summary>
        /// 获取Web响应
        /// </summary>
        protected override WebResponse GetWebResponse(WebRequest request)
        {
            var response = base.GetWebResponse(request);
            if (response is HttpWebResponse)
            {
                var httpResponse = response as HttpWebResponse;
                // Cookies set by the server are added to the container, so later requests from
                // this client send them back.
                if (httpResponse.Cookies.Count > 0)
                {
                    this._cookies.Add(httpResponse.Cookies);
                }
            }
            return response;
        }
    }
}
