using System;
using System.Collections.Generic;
using CYVIVO.Modules;

namespace CYVIVO
{
    /// <summary>
    /// 应用程序
    /// </summary>
    public interface IApp
    {
        /// <summary>
        /// 已初始化的模块
        /// </summary>
        IList<DomainModule> Modules { get; }

        /// <summary>
        /// 所有模块初始化完成
        /// </summary>
        event EventHandler AllModulesIntialized;

        /// <summary>
        /// 应用启动完成
        /// </summary>
        event EventHandler StartupCompleted;

        /// <summary>
        /// 实体元数据编译完成：所有模块都已初始化（各模块的实体配置都已登记）时发生。
        /// 应用未另行实现时，与 AllModulesIntialized 同时发生。
        /// </summary>
        event EventHandler MetaCompiled;

        /// <summary>
        /// 运行时开始：初始化模块之前发生（桌面客户端）
        /// </summary>
        event EventHandler RuntimeStarting;

        /// <summary>
        /// 模块登记界面模块（菜单项）的时机：各模块在此把自己的 ModuleMeta 加入 CommonModel.Modules（桌面客户端）
        /// </summary>
        event EventHandler ModuleOperations;

        /// <summary>
        /// 界面模块登记完成之后发生（桌面客户端）
        /// </summary>
        event EventHandler AppMetaCompleted;
    }
}
