/*
 * Runs a service method named in a data-portal request on the server, under a timeout, and wraps
 * the outcome in a response. ExecuteWithTimeout sets the portal context from the request and calls
 * Execute inside the timed callback. It then syncs the client context with the response context
 * and clears the portal context whether or not the call succeeds. Execute finds the service type,
 * method and arguments by name through reflection and invokes the method inside a service scope.
 */
using System;
using System.Linq;
using System.Reflection;
using CYVIVO;
using CYVIVO.Context;
using CYVIVO.DataPortal;
using CYVIVO.Threading;

namespace App.DataPortal.Invocation
{
    /// <summary>
    /// 在服务端执行客户端代理转来的服务方法
    /// </summary>
    internal static class DataPortalInvoker
    {
        internal static DataPortalResponse ExecuteWithTimeout(DataPortalRequest request, Action<Exception> exceptionHandler = null)
        {
            // The response stays null unless the timed callback assigns it.
            DataPortalResponse response = null;
            AsyncHelper.CallWithTimeout(() =>
            {
                try
                {
                    PortalContextHelper.SetContext(request.Context, false, false);
                    response = new DataPortalResponse { Success = true, Data = Execute(request) };
                    AsyncHelper.SyncContext(DistributionContext.ClientContext, response.Context);
                }
                catch (Exception exc)
                {
                    // The handler receives the raw exception, before a TargetInvocationException
                    // from method.Invoke is unwrapped to its inner exception for the error
                    // response.
                    exceptionHandler?.Invoke(exc);
                    response = PortalContextHelper.GetError(exc is TargetInvocationException && exc.InnerException != null ? exc.InnerException : exc);
                }
                finally
                {
                    // Clearing in finally means a failed call leaves no request context behind
                    // either.
                    PortalContextHelper.ClearContext();
                }
            }, PortalContextHelper.GetTimeout(request.Context));
            return response;
        }

        private static object Execute(DataPortalRequest request)
        {
            var type = Type.GetType(request.ServiceName, true);
            // Type.GetType with throwOnError true throws on any unknown type name, and
            // ExecuteWithTimeout turns that exception into an error response.
            var declareTypes = (request.ArgumentDeclareTypes ?? new string[0]).Select(n => Type.GetType(n, true)).ToArray();
            var genericArguments = (request.MethodGenericArguments ?? new string[0]).Select(n => Type.GetType(n, true)).ToArray();

            // The method is matched on name, generic arity and the exact sequence of parameter
            // types, including non-public methods, so Save(Order) and Save(Order, bool) are told
            // apart by declareTypes.
            var method = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(m => m.Name == request.Method && m.GetGenericArguments().Length == genericArguments.Length)
                .Select(m => genericArguments.Length > 0 ? m.MakeGenericMethod(genericArguments) : m)
                .FirstOrDefault(m => m.GetParameters().Select(p => p.ParameterType).SequenceEqual(declareTypes))
                ?? throw new PlatformException("服务 {0} 没有方法 {1}".FormatArgs(request.ServiceName, request.Method));

            // 类型参数由客户端以类型名发送（DataPortalClient.RemoteExecute）
            var arguments = (request.Arguments ?? new object[0]).Select((a, i) => declareTypes[i] == typeof(Type) && a is string name ? Type.GetType(name, true) : a).ToArray();

            // 每次调用一个服务范围：调用内 Scoped 的服务共用一个实例，调用结束时释放
            using (AppRuntime.Service.BeginScope())
                return method.Invoke(AppRuntime.Service.Resolve(type), arguments);
        }
    }
}
