using System;
using CYVIVO.Events;
using CYVIVO.Services;

namespace CYVIVO.Core.Common.Service
{
    /// <summary>
    /// 领域服务的基类：跨多个实体的业务逻辑。
    /// 由服务容器创建（构造函数中的 Dao、其它服务由容器注入），
    /// 其中标记了 [ApiService] 的方法可由数据门户按名称调用。
    /// </summary>
    public abstract class DomainService
    {
        /// <summary>
        /// 从服务容器解析一个服务或控制器
        /// </summary>
        protected static T Resolve<T>() => AppRuntime.Service.Resolve<T>();

        /// <summary>
        /// 服务容器：Service.Resolve&lt;T&gt;() 取其它服务或控制器
        /// </summary>
        protected static ServiceContainer Service => AppRuntime.Service;

        /// <summary>
        /// 服务容器（同 <see cref="Service"/>）
        /// </summary>
        protected static ServiceContainer ServiceResolver => AppRuntime.Service;

        /// <summary>
        /// 服务容器（同 <see cref="Service"/>）
        /// </summary>
        protected static ServiceContainer AppService => AppRuntime.Service;

        /// <summary>
        /// 同 <see cref="Resolve{T}"/>
        /// </summary>
        protected static T GetService<T>() => AppRuntime.Service.Resolve<T>();

        /// <summary>
        /// 进程内事件总线
        /// </summary>
        protected static EventBus EventBus => AppRuntime.EventBus;
    }
}
