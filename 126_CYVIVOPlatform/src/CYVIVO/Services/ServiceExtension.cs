namespace CYVIVO
{
    /// <summary>
    /// 在实体、条件、控制器等对象中以 this.Service&lt;T&gt;() 取服务
    /// </summary>
    public static class ServiceExtension
    {
        /// <summary>
        /// 从应用的服务容器解析服务或控制器
        /// </summary>
        public static T Service<T>(this object me) => AppRuntime.Service.Resolve<T>();

        /// <summary>
        /// 从应用的服务容器解析服务或控制器（同 Service&lt;T&gt;()）；在 IServiceProvider 上同它的 GetService：没有实现的服务为 null
        /// </summary>
        public static T GetService<T>(this object me) => me is System.IServiceProvider provider ? (T)provider.GetService(typeof(T)) : AppRuntime.Service.Resolve<T>();

        /// <summary>
        /// 从应用的服务容器解析服务或控制器（同 Service&lt;T&gt;()）
        /// </summary>
        public static T Resolve<T>(this object me) => AppRuntime.Service.Resolve<T>();
    }
}
