using CYVIVO.Services;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 当前对象上下文：解析服务的入口（即应用的服务容器）。
    /// </summary>
    public static class ObjectContext
    {
        /// <summary>
        /// 当前上下文的服务容器
        /// </summary>
        public static ServiceContainer Current => AppRuntime.Service;
    }
}

namespace CYVIVO.Data
{
    /// <summary>
    /// 事务用的数据库连接名
    /// </summary>
    public static class TransConstant
    {
        /// <summary>
        /// WMS 库
        /// </summary>
        public const string WMS = "WMS";
    }

    /// <summary>
    /// 数据库连接名
    /// </summary>
    public static class DbNames
    {
        /// <summary>
        /// WMS 库
        /// </summary>
        public const string WMS = "WMS";
    }
}

namespace CYVIVO
{
    /// <summary>
    /// 服务注册表：从应用的服务容器解析服务
    /// </summary>
    public static class ServiceRegistry
    {
        /// <summary>
        /// 解析服务
        /// </summary>
        public static T Resolve<T>() => AppRuntime.Service.Resolve<T>();
    }
}
