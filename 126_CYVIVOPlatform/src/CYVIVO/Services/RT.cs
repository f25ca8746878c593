namespace CYVIVO.Services
{
    /// <summary>
    /// 运行时帮助类的基类：派生类（如各部分的配置读取类）以静态成员取用应用的服务
    /// </summary>
    public abstract class RT
    {
        protected RT() { }

        /// <summary>
        /// 应用的服务容器
        /// </summary>
        protected static ServiceContainer Service => AppRuntime.Service;

        /// <summary>
        /// 从应用的服务容器解析服务
        /// </summary>
        protected static T Resolve<T>() => AppRuntime.Service.Resolve<T>();
    }
}
