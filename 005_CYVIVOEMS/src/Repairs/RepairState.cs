/*
 * Repair order states, numbered 0 to 10 with no gaps: new, awaiting acceptance, repairing, paused,
 * awaiting verification, several scoring states, finished, voided and returned.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Repairs
{
    /// <summary>
    /// 维修状态
    /// </summary>
    public enum RepairState
    {
        [Label("新建")]
        New = 0,


        [Label("待接单")]
        Waiting = 1,

        [Label("维修中")]
        Repairing = 2,

        [Label("维修暂停")]
        Stop = 3,

        /// <summary>
        /// 待验证
        /// </summary>
        [Label("待验证")]
        Confirming = 4,

        /// <summary>
        /// Score (5) is a general scoring state, separate from the machine-repair (6) and
        /// production (7) scoring states that follow it.
        /// </summary>
        [Label("待评分")]
        Score = 5,

        /// <summary>
        /// 待机修评分
        /// </summary>
        [Label("待机修评分")]
        ScoreJIXIU = 6,
        /// <summary>
        /// 待生产评分
        /// </summary>
        [Label("待生产评分")]
        ScoreSC = 7,

        [Label("已完结")]
        Finish = 8,

        [Label("作废")]
        Cancel = 9,

        [Label("退回申请")]
        BackApply = 10,
    }
}
