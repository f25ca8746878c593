using CYVIVO.Domain;
using CYVIVO.EventMessages.Release;
using WorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;
using WorkOrderBom = CYVIVO.MES.WorkOrders.WorkOrderBom;

namespace CYVIVO.MES.Interfaces.ApsTasks
{
    /// <summary>
    /// APS下达的客户化扩展点：工段/客户项目重写这些方法，标准产品不做额外处理
    /// </summary>
    public class TaskReleaseExtensionController : DomainController
    {
        /// <summary>
        /// 工单扩展属性赋值（标准产品无扩展属性）
        /// </summary>
        /// <param name="workOrder">下达生成的工单</param>
        /// <param name="releasePlanDetail">下达明细</param>
        public virtual void WorkOrderExtensionAssign(WorkOrder workOrder, ReleasePlanDetail releasePlanDetail)
        {
        }

        /// <summary>
        /// 工单BOM扩展属性赋值（标准产品无扩展属性）
        /// </summary>
        /// <param name="bom">工单BOM</param>
        /// <param name="bomDetail">下达的BOM明细</param>
        public virtual void WorkOrderBomExtensionAssign(WorkOrderBom bom, BomDetail bomDetail)
        {
        }

        /// <summary>
        /// 客户化的上线状态校验：返回不允许修改/取消下达的原因，标准产品不限制（返回空）
        /// </summary>
        /// <param name="workOrder">工单</param>
        /// <param name="detailId">下达明细ID</param>
        public virtual string CheckWorkOrderUplineState(WorkOrder workOrder, string detailId)
        {
            return string.Empty;
        }
    }
}
