/*
 * Decides whether the service container should build a Castle DynamicProxy class proxy, and builds
 * it. A proxy is made only when IsRemote holds, the type is not sealed and it derives from
 * DomainController or RemoteService. Each intercepted method call is handed to the
 * IDataPortalClient, which is resolved from AppRuntime.Service at call time.
 */
using System;
using System.Reflection;
using Castle.DynamicProxy;
using CYVIVO.Services;

namespace CYVIVO.DataPortal
{
    /// <summary>
    /// 客户端的服务代理：在桌面客户端（AppRuntime.IsOnClient()，数据门户为 Remote）中，服务容器创建的控制器
    /// （DomainController）与远程服务（RemoteService）以及 RepositoryFactory 创建的实体仓库是它们的类代理，
    /// 公开的虚方法由数据门户客户端（<see cref="IDataPortalClient"/>，035 的 DataPortalClient）转到服务器执行；
    /// 标了 [IgnoreProxy] 的方法在客户端执行。服务端（以及数据门户为 Local 时）创建的是类本身。
    /// </summary>
    public static class DataPortalProxy
    {
        private static readonly ProxyGenerator Generator = new ProxyGenerator();
        /// <summary>
        /// One generator and one options object are shared by every proxy. The hook in the options
        /// picks which methods go to the data portal.
        /// </summary>
        private static readonly ProxyGenerationOptions Options = new ProxyGenerationOptions(new PublicMethodsHook());

        /// <summary>
        /// 是否远程执行服务：运行在客户端，且数据门户为 Remote
        /// </summary>
        public static bool IsRemote => AppRuntime.IsOnClient() && AppRuntime.Location.DataPortalMode == DataPortalMode.Remote;

        /// <summary>
        /// 服务容器是否为这个实现类型创建代理
        /// </summary>
        public static bool ShouldProxy(Type implementation)
            => IsRemote && !implementation.IsSealed &&
               (typeof(DomainController).IsAssignableFrom(implementation) || typeof(RemoteService).IsAssignableFrom(implementation));

        /// <summary>
        /// 用构造函数参数创建实现类型的代理
        /// </summary>
        public static object Create(Type implementation, object[] arguments)
            => Generator.CreateClassProxy(implementation, Options, arguments ?? new object[0], new DataPortalInterceptor());

        /// <summary>
        /// 把拦截到的方法交给数据门户客户端
        /// </summary>
        private sealed class DataPortalInterceptor : IInterceptor
        {
            /// <summary>
            /// The client is resolved again on each call and receives the whole invocation,
            /// including its arguments and its return value slot.
            /// </summary>
            public void Intercept(IInvocation invocation) => AppRuntime.Service.Resolve<IDataPortalClient>().Execute(invocation);
        }

        /// <summary>
        /// 只拦截公开的方法（不含 object 的方法与属性的读写，如仓库的 EntityType）：受保护的查询方法等在代理所在的一端执行
        /// </summary>
        [Serializable]
        private sealed class PublicMethodsHook : AllMethodsHook
        {
            /// <summary>
            /// A method is intercepted only if it is public, not a property accessor or other
            /// special-name method, not declared by object, and accepted by Castle's default hook.
            /// Any other method runs in the proxy's own process.
            /// </summary>
            public override bool ShouldInterceptMethod(Type type, MethodInfo methodInfo)
                => methodInfo.IsPublic && !methodInfo.IsSpecialName && methodInfo.DeclaringType != typeof(object) && base.ShouldInterceptMethod(type, methodInfo);
        }
    }
}
