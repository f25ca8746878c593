/*
 * Execution state of a spot check: not performed (0), performed (1) or overdue (2).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Maintains.Plans
{
    /// <summary>
    /// 点检执行状态
    /// </summary>
    public enum CheckExeState
    {
        [Label("未执行")]
        NotPerformed = 0,

        [Label("已执行")]
        Performed = 1,

        [Label("超期")]
        Overdue = 2
    }
}
