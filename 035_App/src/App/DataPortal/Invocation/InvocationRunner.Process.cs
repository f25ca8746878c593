/*
 * Handles an API request in four steps. It finds an API type by name, picks the type's ApiService
 * method by name and parameter count, converts the request values to the parameter types, and
 * invokes the method inside a service scope. Type lookups are cached in a static concurrent
 * dictionary. After the call, the client context is copied into the response, and an anonymous
 * call that leaves a DataPortalPrincipal signed in also returns a ticket.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using CYVIVO;
using CYVIVO.Api;
using CYVIVO.Context;
using CYVIVO.DataPortal;
using CYVIVO.Security;

namespace App.DataPortal.Invocation
{
    internal partial class InvocationRunner
    {
        /// <summary>
        /// The cache is keyed by the requested name and also stores null results, so a name that
        /// matched no type is never searched again.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Type> _apiTypes = new ConcurrentDictionary<string, Type>();

        /// <summary>
        /// 按名称找到API类型与标记了ApiService的方法，以请求的参数调用
        /// </summary>
        private static ApiResponse Process(ApiRequest request)
        {
            var type = FindApiType(request.ApiType)
                ?? throw new PlatformException("找不到服务 {0}".FormatArgs(request.ApiType));
            var parameters = request.Parameters ?? new ApiMethodParameter[0];
            // The ApiService Name is compared when it is set, and the method name otherwise.
            // Overloads are separated only by parameter count, not by parameter types, so the
            // first match in reflection order wins.
            var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => (m.GetCustomAttribute<ApiServiceAttribute>(true)?.Name ?? m.Name) == request.Method &&
                                     m.IsDefined(typeof(ApiServiceAttribute), true) &&
                                     m.GetParameters().Length == parameters.Length)
                ?? throw new PlatformException("服务 {0} 没有 {1} 个参数的方法 {2}".FormatArgs(request.ApiType, parameters.Length, request.Method));

            // AllowAnonymous on either the method or its class is enough. The context is set from
            // this flag before the arguments are converted or the method is invoked.
            var allowAnonymous = method.IsDefined(typeof(AllowAnonymousAttribute), true) || type.IsDefined(typeof(AllowAnonymousAttribute), true);
            PortalContextHelper.SetContext(request.Context, allowAnonymous);

            // Request values are paired with parameters by position, so request parameter names
            // play no part in the match.
            var arguments = method.GetParameters()
                .Select((p, i) => ConvertArgument(parameters[i].Value, p.ParameterType))
                .ToArray();
            object result;
            // 每次调用一个服务范围：调用内 Scoped 的服务共用一个实例，调用结束时释放
            try
            {
                using (AppRuntime.Service.BeginScope())
                    result = method.Invoke(AppRuntime.Service.Resolve(type), arguments);
            }
            catch (TargetInvocationException exc) when (exc.InnerException != null)
            {
                throw exc.InnerException;
            }

            var response = new ApiResponse { Success = true, Result = result };
            AsyncContextCopy(response);
            // 匿名方法（登录）认证了用户：发给票据，以后的请求凭它验证身份
            if (allowAnonymous && AppRuntime.Principal is DataPortalPrincipal)
                response.Context["Ticket"] = SecurityManager.CreateTicket(AppRuntime.Identity);
            return response;
        }

        private static void AsyncContextCopy(ApiResponse response)
        {
            foreach (System.Collections.DictionaryEntry entry in DistributionContext.ClientContext)
                response.Context[entry.Key] = entry.Value;
        }

        private static object ConvertArgument(object value, Type type)
        {
            // Null values and values already of the target type pass through unchanged; anything
            // else, such as a JObject or a long 5 for an int parameter, goes through
            // JToken.ToObject.
            if (value == null || type.IsInstanceOfType(value)) return value;
            return (value as JToken ?? JToken.FromObject(value)).ToObject(type);
        }

        private static Type FindApiType(string name)
        {
            if (name.IsNullOrEmpty()) return null;
            // The search covers only the assembly containing InvocationRunner. It keeps concrete
            // classes whose full or short name matches, puts full-name matches first, and accepts
            // only a class with at least one ApiService method. When two classes share a short
            // name, whichever reflection lists first is chosen.
            return _apiTypes.GetOrAdd(name, n => typeof(InvocationRunner).Assembly.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && (t.FullName == n || t.Name == n))
                .OrderBy(t => t.FullName == n ? 0 : 1)
                .FirstOrDefault(t => t.GetMethods().Any(m => m.IsDefined(typeof(ApiServiceAttribute), true))));
        }
    }
}
