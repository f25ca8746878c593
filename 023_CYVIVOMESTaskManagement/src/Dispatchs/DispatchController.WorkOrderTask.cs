/*
 * Turns a list of work orders into their dispatch tasks for the IWorkOrderTask contract, keeping
 * only each task's number, work order and merged status.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.DispatchTasks;

namespace CYVIVO.MES.TaskManagement.Dispatchs
{
    /// <summary>
    /// 调度服务：工单的派工任务单查询（供计划下达、拆分与取消下达校验）
    /// </summary>
    public partial class DispatchController : IWorkOrderTask
    {
        /// <summary>
        /// 取给定工单的调度任务单（任务单号、工单、合并状态）
        /// </summary>
        public virtual IReadOnlyList<DispatchTaskInfo> WorkOrderTask(IReadOnlyList<WorkOrderInfo> workOrderInfos)
        {
            // Work order ids are lifted to double? to fit GetDispatchTaskByWOId, and MergedStatus
            // is exported as its int value; the result has one entry per task returned, not one
            // per work order passed in.
            return this.GetDispatchTaskByWOId(workOrderInfos.Select(p => (double?)p.WorkOrderId).ToList())
                .Select(p => new DispatchTaskInfo { No = p.No, WorkOrderId = p.WorkOrderId, MergedStatus = (int)p.MergedStatus })
                .ToList();
        }
    }
}
