/*
 * Maps WorkOrderRoutingProcessCollectStep to its table with all properties as columns and enables
 * phantoms. ProcessId is indexed but has no foreign key constraint, as in the BOM config.
 */
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单工序清单步骤
    /// </summary>
    internal class WorkOrderRoutingProcessCollectStepConfig : EntityConfig<WorkOrderRoutingProcessCollectStep>
    {
        protected override void ConfigMeta()
        {
            // 设置与数据库表的映射关系
            Meta.MapTable("WO_RT_PROC_STEP").MapAllProperties();
            // IgnoreFK and HasIndex both target the same ProcessId column.
            Meta.Property(WorkOrderRoutingProcessCollectStep.ProcessIdProperty).ColumnMeta.IgnoreFK();
            this.Meta.EnablePhantoms();
            Meta.Property(WorkOrderRoutingProcessCollectStep.ProcessIdProperty).ColumnMeta.HasIndex();
        }
    }
	
}
