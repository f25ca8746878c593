/*
 * Static shortcuts that forward type-based resolution to the application's ServiceContainer.
 */
using System;

namespace CYVIVO.Services
{
    /// <summary>
    /// 服务解析的静态入口：从 <see cref="AppRuntime.Service"/> 取服务
    /// </summary>
    public static class Resolver
    {
        public static T Resolve<T>() => AppRuntime.Service.Resolve<T>();

        public static object Resolve(Type type) => AppRuntime.Service.Resolve(type);
    }
}
