using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Services
{
    /// <summary>
    /// 服务定位的静态入口：Service.Resolve&lt;T&gt;()、Register 等同于 AppRuntime.Service 的同名方法，
    /// 供不继承 DomainController 的类使用。
    /// </summary>
    public static class Service
    {
        /// <summary>
        /// 解析已注册的服务
        /// </summary>
        public static T Resolve<T>() => CYVIVO.AppRuntime.Service.Resolve<T>();

        /// <summary>
        /// 注册服务（同 AppRuntime.Service.Register）
        /// </summary>
        public static void Register<T>(ServiceLifeStyle lifeStyle = ServiceLifeStyle.Transient) => CYVIVO.AppRuntime.Service.Register<T>(lifeStyle);
    }
}
