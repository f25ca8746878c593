using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.SPC.SpcChartsMulti
{
    /// <summary>
    /// 运行状态
    /// </summary>
    [Serializable]
    public enum RunningState
    {
        /// <summary>
        /// 运行中
        /// </summary>
        [Label("运行中")]
        Running = 0,
        /// <summary>
        /// 停止
        /// </summary>
        [Label("停止")]
        Stop = 1,
    }
}
