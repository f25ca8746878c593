/*
 * Maps WorkOrderRoutingProcessBom to its table with every property as a column, enables phantoms,
 * and gives ProcessId an index but no foreign key constraint.
 */
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.WorkOrders
{
    internal class WorkOrderRoutingProcessBomConfig : EntityConfig<WorkOrderRoutingProcessBom>
    {
        protected override void ConfigMeta()
        {
            // 设置与数据库表的映射关系
            Meta.MapTable("WO_RT_PROC_BOM_CFG").MapAllProperties();
            Meta.Property(WorkOrderRoutingProcessBom.ProcessIdProperty).ColumnMeta.IgnoreFK();
            this.Meta.EnablePhantoms();
            Meta.Property(WorkOrderRoutingProcessBom.ProcessIdProperty).ColumnMeta.HasIndex();
        }
    }    
}
