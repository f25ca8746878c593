/*
 * Maps WorkOrderRoutingProcessParameter to its table with all properties as columns and enables
 * phantoms. It then sets column details: NextProcessId is nullable with no foreign key, Expression
 * and Condition allow 4000 characters, RuleId allows 320, and ProcessId is indexed.
 */
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.WorkOrders
{
    internal class WorkOrderRoutingProcessParameterConfig : EntityConfig<WorkOrderRoutingProcessParameter>
    {
        protected override void ConfigMeta()
        {
            // 设置与数据库表的映射关系
            Meta.MapTable("WO_RT_PROC_PARAM").MapAllProperties();
            this.Meta.EnablePhantoms();
            // IsNullable allows a parameter to be stored with no next process.
            Meta.Property(WorkOrderRoutingProcessParameter.NextProcessIdProperty).ColumnMeta.IgnoreFK().IsNullable();
            Meta.Property(WorkOrderRoutingProcessParameter.ExpressionProperty).ColumnMeta.HasLength(4000);
            Meta.Property(WorkOrderRoutingProcessParameter.ConditionProperty).ColumnMeta.HasLength(4000);
            Meta.Property(WorkOrderRoutingProcessParameter.RuleIdProperty).ColumnMeta.HasLength(320);
            Meta.Property(WorkOrderRoutingProcessParameter.ProcessIdProperty).ColumnMeta.HasIndex();
        }
    }
}
