using System;

namespace CYVIVO.Services
{
    /// <summary>
    /// 按类型解析服务；<see cref="ServiceContainer"/> 实现它
    /// </summary>
    public interface IServiceResolver
    {
        T Resolve<T>();

        object Resolve(Type type);

        /// <summary>
        /// 应用的服务容器（即 <see cref="AppRuntime.Service"/>）：IServiceResolver.Service.Resolve&lt;T&gt;()
        /// </summary>
        public static class Service
        {
            public static T Resolve<T>() => AppRuntime.Service.Resolve<T>();
        }
    }
}
