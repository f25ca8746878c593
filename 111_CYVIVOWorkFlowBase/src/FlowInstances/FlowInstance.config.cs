/*
 * Maps FlowInstance to the WF_INSTANCE table with every property mapped, then widens remark and
 * cancel reason to 3000 characters and leaves CurrentHandleNames without a column.
 */
using CYVIVO.WorkFlow.Base.FlowDefinitions;
using CYVIVO.MetaModel;
using CYVIVO.Resources;

namespace CYVIVO.WorkFlow.Base.FlowInstances
{
    internal class FlowInstanceConfig : EntityConfig<FlowInstance>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WF_INSTANCE").MapAllProperties();
            Meta.Property(FlowInstance.RemarkProperty).ColumnMeta.HasLength(3000);
            Meta.Property(FlowInstance.CancelReasonProperty).ColumnMeta.HasLength(3000);
            // GetFlowInstances computes this value from open tasks after each query, so it needs
            // no stored column.
            Meta.DontMapColumn(FlowInstance.CurrentHandleNamesProperty);
            Meta.EnablePhantoms();
        }
    }
}
