/*
 * Lists work orders that have dispatch tasks on the given resource and process. It first gathers
 * their ids from those tasks, then queries the work orders, with an optional order-number keyword
 * filter and paging.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders;

namespace CYVIVO.MES.TaskManagement.Dispatchs
{
    public partial class DispatchController
    {
        /// <summary>
        /// 工位可更换的工单：在产线 <paramref name="resourceId"/> 与工序 <paramref name="processId"/> 上有任务单的工单
        /// （不显示已完工时，只取任务单未完成、未关闭的），按工单号关键字过滤，分页
        /// </summary>
        public virtual EntityList<WorkOrder> GetWorkOrders(PagingInfo pagingInfo, string keyword, double resourceId, double processId, bool isShowFinishOrder)
        {
            var tasks = Query<DispatchTask>().Where(p => p.ResourceId == resourceId && p.ProcessId == processId);
            // Here a work order still shows if any one of its tasks is neither Finished nor
            // Closed.
            if (!isShowFinishOrder)
                tasks = tasks.Where(p => p.TaskStatus != DispatchTaskStatus.Finished && p.TaskStatus != DispatchTaskStatus.Closed);
            var workOrderIds = tasks.ToList().Select(p => p.WorkOrderId).Distinct().ToList();
            // With no ids, the work-order query is skipped.
            if (workOrderIds.Count == 0) return new EntityList<WorkOrder>();
            var workOrders = Query<WorkOrder>().Where(p => workOrderIds.Contains(p.Id));
            if (!string.IsNullOrWhiteSpace(keyword))
                workOrders = workOrders.Where(p => p.No.Contains(keyword));
            return workOrders.OrderByDescending(p => p.Id).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
