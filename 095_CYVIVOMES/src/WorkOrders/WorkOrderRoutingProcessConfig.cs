/*
 * Maps WorkOrderRoutingProcess to its table and removes the foreign key constraint on WorkOrderId.
 * It widens ActivityId to 320 characters and enables phantoms.
 */
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.WorkOrders
{
    internal class WorkOrderRoutingProcessConfig : EntityConfig<WorkOrderRoutingProcess>
    {
        protected override void ConfigMeta()
        {
            // 设置与数据库表的映射关系
            Meta.MapTable("WO_RT_PROC").MapAllProperties();
            Meta.Property(WorkOrderRoutingProcess.WorkOrderIdProperty).ColumnMeta.IgnoreFK();
            Meta.Property(WorkOrderRoutingProcess.ActivityIdProperty).ColumnMeta.HasLength(320);
            this.Meta.EnablePhantoms();
        }
    }
}
