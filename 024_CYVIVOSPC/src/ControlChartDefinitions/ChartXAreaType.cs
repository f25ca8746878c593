using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.SPC.ControlChartDefinitions
{
    /// <summary>
    /// 控制图横轴类型
    /// </summary>
    [Serializable]
    public enum ChartXAreaType
    {
        /// <summary>
        /// 序号
        /// </summary>
        [Label("序号")]
        Number = 0,

        /// <summary>
        /// 抽样时间
        /// </summary>
        [Label("抽样时间")]
        SampleTime = 1,
    }
}
