/*
 * Carries reject data: RejectArriveInput names the task a rejection came from and why, while
 * RejectInput extends TriggerModel with the reason and the Elsa scheduled activities to return to.
 */
using System.Collections.Generic;
using Elsa.Models;
using CYVIVO.Common.WorkFlow.Models;

namespace CYVIVO.WorkFlow.Models
{
    public class RejectArriveInput
    {
        /// <summary>
        ///驳回来源任务ID
        /// </summary>
        public double RejectFromFlowTaskId { get; set; }

        /// <summary>
        /// 驳回原因
        /// </summary>
        public string Reason { get; set; }
    }

    public class RejectInput : TriggerModel
    {
        /// <summary>
        /// 驳回原因
        /// </summary>
        public string Reason { get; set; }

        /// <summary>
        /// 驳回节点
        /// </summary>
        public IEnumerable<ScheduledActivity> Activities { get; set; }
    }
}
