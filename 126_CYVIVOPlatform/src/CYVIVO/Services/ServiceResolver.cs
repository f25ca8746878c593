/*
 * Static access to the application's service container, for classes that hold no resolver of their
 * own.
 */
namespace CYVIVO
{
    /// <summary>
    /// 从服务容器解析服务或控制器（规则、处理类等不带 ServiceResolver 成员的类使用）
    /// </summary>
    public static class ServiceResolver
    {
        public static T Resolve<T>() => AppRuntime.Service.Resolve<T>();

        /// <summary>当前的服务容器</summary>
        public static CYVIVO.Services.ServiceContainer Current => AppRuntime.Service;
    }
}
