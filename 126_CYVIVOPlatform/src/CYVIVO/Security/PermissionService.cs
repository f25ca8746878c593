/*
 * Permission checks for modules, commands and operations. The static PermissionService resolves a
 * PermissionProvider from AppRuntime.Service on every call. When none is registered, it uses one
 * shared AllowAllPermissionProvider. Calls are forwarded through the internal *Core methods,
 * because the virtual checks are protected. The base provider allows everything, and CanShowModule
 * defaults to checking the Read operation on the module key.
 */
using System;

namespace CYVIVO.Security
{
    /// <summary>
    /// 权限提供者：判断当前用户是否可以看模块、执行命令与操作。
    /// 基类不做限制（全部允许），由权限模块登记的子类按授权判断。
    /// </summary>
    public abstract class PermissionProvider
    {
        /// <summary>
        /// 当前用户是否为管理员（子类加载权限时设置）
        /// </summary>
        protected bool IsAdmin { get; set; }

        /// <summary>
        /// 是否可以执行模块中某个范围的命令
        /// </summary>
        protected virtual bool HasCommand(string moduleKey, string scopeKey, string commandKey) => true;

        /// <summary>
        /// 是否可以执行页面（模块）的操作
        /// </summary>
        protected virtual bool HasOperation(string pageKey, string operationKey) => true;

        /// <summary>
        /// 是否可以看模块
        /// </summary>
        protected virtual bool CanShowModule(string moduleKey) => this.HasOperation(moduleKey, SystemOperationKeys.Read);

        /// <summary>
        /// 清除已加载的权限（用户或授权变化后）
        /// </summary>
        public virtual void Reset() { }

        /// <summary>
        /// These internal wrappers let PermissionService call the protected overridable checks
        /// without exposing them publicly.
        /// </summary>
        internal bool HasCommandCore(string moduleKey, string scopeKey, string commandKey) => this.HasCommand(moduleKey, scopeKey, commandKey);

        internal bool HasOperationCore(string pageKey, string operationKey) => this.HasOperation(pageKey, operationKey);

        internal bool CanShowModuleCore(string moduleKey) => this.CanShowModule(moduleKey);
    }

    /// <summary>
    /// 不做限制的权限提供者：没有登记权限提供者时使用
    /// </summary>
    public sealed class AllowAllPermissionProvider : PermissionProvider
    {
    }

    /// <summary>
    /// 权限服务：交给服务容器中登记的 <see cref="PermissionProvider"/> 判断
    /// </summary>
    public static class PermissionService
    {
        /// <summary>
        /// A shared fallback that allows every check; calling Reset on it does nothing.
        /// </summary>
        private static readonly PermissionProvider _default = new AllowAllPermissionProvider();

        /// <summary>
        /// 当前的权限提供者
        /// </summary>
        public static PermissionProvider Provider
            => AppRuntime.Service.IsRegistered<PermissionProvider>() ? AppRuntime.Service.Resolve<PermissionProvider>() : _default;

        /// <summary>
        /// Provider is evaluated again on each call, so a provider registered later takes effect
        /// from the next check onward.
        /// </summary>
        public static bool HasCommand(string moduleKey, string scopeKey, string commandKey)
            => Provider.HasCommandCore(moduleKey, scopeKey, commandKey);

        public static bool HasOperation(string pageKey, string operationKey)
            => Provider.HasOperationCore(pageKey, operationKey);

        /// <summary>
        /// Unless a subclass overrides CanShowModule, this becomes HasOperation(moduleKey,
        /// SystemOperationKeys.Read).
        /// </summary>
        public static bool CanShowModule(string moduleKey)
            => Provider.CanShowModuleCore(moduleKey);

        /// <summary>
        /// 清除当前提供者已加载的权限
        /// </summary>
        public static void Reset() => Provider.Reset();
    }
}
