/*
 * Active or inactive state of indicator data, stored as 0 and 1.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WorkBenchCommon.Workbench.KPI
{
    /// <summary>
    /// 指标数据状态
    /// </summary>
    public enum DataState
    {
        [Label("生效")]
        Active = 0,
        [Label("失效")]
        Inactive = 1,
    }
}
