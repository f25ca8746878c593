/*
 * Alert levels that pick a chart's colour, plus bit-flag enums for categories and subsystems that
 * can be combined.
 */
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.WorkBenchChartBase.Commons
{
    /// <summary>
    /// 按照图表响应状态设定颜色
    /// </summary>
    public enum ChartAlertLevel
    {
        [Label("无预警")]
        None,
        [Label("绿色预警")]
        Green,
        [Label("黄色预警")]
        Yellow,
        [Label("红色预警")]
        Red,
        [Label("没有配置预警")]
        NoConfig,
        /// <summary>
        /// Aliases of None: they also hold 0, so they compare equal to None.
        /// </summary>
        Normal = None,
        General = None,
        N = None,
    }

    [Flags]
    public enum CategoryFlag
    {
        全部 = 0,
        关键指标 = 1,
        关键管理事项 = 2,
    }
    /// <summary>
    /// 映射子系统类型
    /// </summary>
    [Flags]
    public enum ModuleFlag
    {
        /// <summary>
        /// ALL is zero, meaning no bit is set; the other values combine by OR, e.g. APS|QMS = 5.
        /// </summary>
        ALL = 0,
        APS = 1,
        MES = 2,
        QMS = 4,
        WMS = 8,
        Mi = 16,
        SFC = 32,
        RapidReport = 64,
        FQC = 128,
        PQC = 256,
        Quality = 512
    }
}
