using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Common.Schedulings
{
    /// <summary>
    /// 任务显示配置
    /// </summary>
    [Flags]
    public enum TaskDisplayConfig
    {
        /// <summary>
        /// 任务配置
        /// </summary>
        TASKCONFIG = 1,

        /// <summary>
        /// 任务高亮配置
        /// </summary>
        TASKHIGHTLIGHT = 2
    }
}
