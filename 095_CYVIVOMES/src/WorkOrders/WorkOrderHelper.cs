/*
 * Checks on a work order's State and IsPause that say whether resume, close, open or delete is
 * allowed. Nothing is changed, so callers test these before acting.
 */
using CYVIVO.Core.WorkOrders;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单状态变更的校验：判断工单当前状态是否允许恢复、关闭、开启、删除
    /// </summary>
    public class WorkOrderHelper
    {
        /// <summary>
        /// 已暂停且处于新建或生产中的工单才能恢复（与暂停的条件对应）
        /// </summary>
        public virtual bool CanResume(WorkOrder workOrder)
        {
            // Pause is a flag beside State: a paused New or Produce order can resume, and a paused
            // order in any other state cannot.
            return workOrder.IsPause == YesNo.Yes
                && (workOrder.State == WorkOrderState.New || workOrder.State == WorkOrderState.Produce);
        }

        /// <summary>
        /// 已关闭、已删除、已取消的工单不能再关闭
        /// </summary>
        public virtual bool CanClose(WorkOrder workOrder)
        {
            // Any state except Close, Deleted and Canceled may be closed, whether the order is
            // paused or not.
            return workOrder.State != WorkOrderState.Close
                && workOrder.State != WorkOrderState.Deleted
                && workOrder.State != WorkOrderState.Canceled;
        }

        /// <summary>
        /// 只有已关闭的工单才能开启
        /// </summary>
        public virtual bool CanOpen(WorkOrder workOrder)
        {
            return workOrder.State == WorkOrderState.Close;
        }

        /// <summary>
        /// 只有新建（未下达）的工单才能删除
        /// </summary>
        public virtual bool CanDelete(WorkOrder workOrder)
        {
            return workOrder.State == WorkOrderState.New;
        }
    }
}
