/*
 * Describes pluggable domain modules. Each module is its own ModuleAssembly, so its assembly is
 * the one that declares the concrete module class. Each module also exposes a setup level and an
 * Initialize step that receives the app. Two attributes carry route names for remote calls, one
 * set on an assembly or class and one set on a service type.
 */
using System;
using System.Reflection;

namespace CYVIVO.Modules
{
    /// <summary>
    /// 模块与它所在的程序集
    /// </summary>
    public abstract class ModuleAssembly
    {
        /// <summary>
        /// 模块所在的程序集
        /// </summary>
        public virtual Assembly Assembly => this.Instance.GetType().Assembly;

        /// <summary>
        /// 模块的实例
        /// </summary>
        public abstract DomainModule Instance { get; }
    }

    /// <summary>
    /// 领域模块：应用启动时由宿主找到并初始化
    /// </summary>
    public abstract class DomainModule : ModuleAssembly
    {
        /// <summary>
        /// 初始化顺序，小的先初始化
        /// </summary>
        protected virtual int SetupLevel => 0;

        /// <summary>
        /// Public read of the protected SetupLevel, so callers can sort modules while only
        /// subclasses choose the value.
        /// </summary>
        public int Level => this.SetupLevel;

        /// <summary>
        /// Returning this makes the inherited Assembly property resolve to the assembly of the
        /// derived module type.
        /// </summary>
        public override DomainModule Instance => this;

        /// <summary>
        /// 初始化模块
        /// </summary>
        public abstract void Initialize(IApp app);
    }

    /// <summary>
    /// 标记程序集所属的模块及其远程路由
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class)]
    public class ModuleAttribute : Attribute
    {
        public string RouteName { get; set; }
    }

    /// <summary>
    /// 标记服务类型在远程调用时使用的路由名称（优先于程序集的 <see cref="ModuleAttribute.RouteName"/>）
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = true)]
    public class RouteNameAttribute : Attribute
    {
        public RouteNameAttribute(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// The name passed to the constructor, unchanged; it cannot be set afterwards.
        /// </summary>
        public string Name { get; }
    }
}
