/*
 * Maps WorkOrderRoutingProcessDefect to its table with all properties as columns, indexes
 * ProcessId and enables phantoms. Unlike its sibling configs, it does not call IgnoreFK on
 * ProcessId.
 */
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    internal class WorkOrderRoutingProcessDefectConfig : EntityConfig<WorkOrderRoutingProcessDefect>
    {
        protected override void ConfigMeta()
        {
            // 设置与数据库表的映射关系
            Meta.MapTable("WO_RT_PROC_DEF").MapAllProperties();
            Meta.Property(WorkOrderRoutingProcessDefect.ProcessIdProperty).ColumnMeta.HasIndex();
            this.Meta.EnablePhantoms();
        }
    }
}
