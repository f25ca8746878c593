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
    }
}
