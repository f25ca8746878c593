/*
 * Execution state of a document: the same first three values as the spot-check states, plus Scored
 * (3).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Maintains.Plans
{
    /// <summary>
    /// 单据执行状态
    /// </summary>
    public enum ExeState
    {
        [Label("未执行")]
        NotPerformed = 0,

        [Label("已执行")]
        Performed = 1,

        [Label("超期")]
        Overdue = 2,

        [Label("已评分")]
        Scored = 3,
    }
}
