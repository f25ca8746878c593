/*
 * Two work-order lookups: orders by number, and a work order's process-step relations. Both are
 * loaded with view properties so that display fields come back with the entities.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.MES.WorkOrders
{
    public partial class WorkOrderController
    {
        /// <summary>
        /// 根据多个工单No获取工单（含视图属性）
        /// </summary>
        /// <param name="nos">工单号</param>
        public virtual EntityList<WorkOrder> GetWorkOrder(List<string> nos)
        {
            // Null input, blank numbers and duplicates are removed first; if none remain, the
            // database is not queried and an empty list comes back.
            var list = (nos ?? new List<string>()).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            if (list.Count == 0) return new EntityList<WorkOrder>();
            return this.Query<WorkOrder>().Where(p => list.Contains(p.No)).ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 取工单的工序工步关系（含设备、设备参数），可按工序、资源过滤，按顺序排列
        /// </summary>
        /// <param name="workOrderId">工单Id</param>
        /// <param name="processId">工序Id，为空不限</param>
        /// <param name="resourceId">资源Id，为空不限</param>
        public virtual EntityList<WorkOrderProcessStepRelation> GetWorkOrderProcessStepRelations(double workOrderId, double? processId, double? resourceId = null)
        {
            // The process and resource filters apply only when a value is given, and rows come
            // back in Order sequence.
            return Query<WorkOrderProcessStepRelation>().Where(p => p.WorkOrderId == workOrderId)
                .WhereIf(processId.HasValue, p => p.ProcessId == processId.Value)
                .WhereIf(resourceId.HasValue, p => p.ResourceId == resourceId)
                .OrderBy(p => p.Order)
                .ToList(new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
