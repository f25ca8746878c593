/*
 * Finds, for a work order, the report quantity of the dispatch task that comes just before the
 * task of a given process, where "before" is decided by each task's Seq value.
 */
using CYVIVO.Domain;
using CYVIVO.MES.TaskManagement.Dispatchs;
using System.Linq;

namespace CYVIVO.MES.TaskManagement.Reports.Controllers
{
    /// <summary>
    /// 调度任务控制类
    /// </summary>
    public class ReportDispatchTaskController : DomainController
    {
        /// <summary>
        /// 获取工单前序工序报工数量，如果无则返回null
        /// </summary>
        /// <param name="workOrderId">工单Id</param>
        /// <param name="processId">当前工序Id</param>
        /// <returns></returns>
        public virtual decimal? GetPreProcessReportCount(double workOrderId, double processId)
        {
            // If several tasks match this work order and process, the first row the query returns
            // is used, and no ordering is applied here.
            var dispatchTask = Query<DispatchTask>().Where(t => t.WorkOrderId == workOrderId && t.ProcessId == processId).FirstOrDefault();
            if (dispatchTask == null)
                return null;

            // Takes the highest Seq below the current task's Seq in the same work order; for
            // example, with Seqs 10, 20 and 30 and the current task at 30, the task at 20 is
            // chosen.
            var preDispatchTask = Query<DispatchTask>().Where(t => t.WorkOrderId == workOrderId && t.Seq < dispatchTask.Seq).OrderByDescending(t => t.Seq).FirstOrDefault();

            // Gives null when no earlier task exists, such as when the current task has the lowest
            // Seq.
            return preDispatchTask?.ReportQty;
        }
    }
}
