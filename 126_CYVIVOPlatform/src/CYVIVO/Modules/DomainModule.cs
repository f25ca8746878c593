using System;

namespace CYVIVO.Modules
{
    /// <summary>
    /// 领域模块：应用启动时由宿主找到并初始化
    /// </summary>
    public abstract class DomainModule
    {
        /// <summary>
        /// 初始化顺序，小的先初始化
        /// </summary>
        protected virtual int SetupLevel => 0;

        internal int Level => this.SetupLevel;

        /// <summary>
        /// 初始化模块
        /// </summary>
        public abstract void Initialize(IApp app);
    }

    /// <summary>
    /// 标记程序集所属的模块及其远程路由
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ModuleAttribute : Attribute
    {
        public string RouteName { get; set; }
    }
}
