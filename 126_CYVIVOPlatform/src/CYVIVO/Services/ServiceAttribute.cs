using System;

namespace CYVIVO.Services
{
    /// <summary>
    /// 标记一个服务接口（或类）：容器中没有注册实现时，使用 <see cref="FallbackType"/> 作为默认实现，
    /// 按 <see cref="ServiceLifeStyle"/> 创建。模块可以用 AppRuntime.Service.Register 覆盖默认实现。
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ServiceAttribute : Attribute
    {
        public ServiceAttribute() { }

        /// <param name="fallbackType">没有注册实现时使用的默认实现类型</param>
        public ServiceAttribute(Type fallbackType)
        {
            this.FallbackType = fallbackType;
        }

        /// <param name="fallbackType">没有注册实现时使用的默认实现类型</param>
        /// <param name="lifeStyle">默认实现的生命周期</param>
        public ServiceAttribute(Type fallbackType, ServiceLifeStyle lifeStyle)
        {
            this.FallbackType = fallbackType;
            this.ServiceLifeStyle = lifeStyle;
        }

        /// <summary>
        /// 没有注册实现时使用的默认实现类型
        /// </summary>
        public Type FallbackType { get; set; }

        /// <summary>
        /// 默认实现的生命周期，默认每次解析新建
        /// </summary>
        public ServiceLifeStyle ServiceLifeStyle { get; set; } = ServiceLifeStyle.Transient;
    }
}
