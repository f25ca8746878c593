/*
 * Defines a lookup that returns the standard time for each given work order number, and the result
 * row pairing the two.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// 按工单查询计划明细的标准工时
    /// </summary>
    public interface IPlanTaskDetailSam
    {
        /// <summary>
        /// Takes a batch of work order numbers and returns read-only rows that pair each number
        /// with its SAM.
        /// </summary>
        IReadOnlyList<PlanTaskDetailSamInfo> PlanTaskDetailSam(List<string> workOrderNo);
    }

    /// <summary>
    /// 工单号与标准工时
    /// </summary>
    [Serializable]
    public class PlanTaskDetailSamInfo
    {
        public string WorkOrderNo { get; set; }

        public double Sam { get; set; }
    }
}
