/*
 * Pairs a maintenance plan with one project cycle value; it has no behaviour of its own.
 */
using System;

namespace CYVIVO.EMS.Maintains.Plans.ViewModels
{
    /// <summary>
    /// 保养计划明细（按项目周期）
    /// </summary>
    [Serializable]
    public class MaintainPlanDetailInfo
    {
        public MaintainPlan MaintainPlan { get; set; }

        public decimal? ProjectCycle { get; set; }
    }
}
