/*
 * Marks the flow task ResourceName extension as unmapped, so the value has no database column.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.WorkFlow.Base.FlowInstances;

namespace CYVIVO.DataTrace.Business.WorkFlowExtensions
{
    class FlowTaskExtConfig : EntityConfig<FlowTask>
    {
        protected override void ConfigMeta()
        {
            Meta.Property(FlowTaskExt.ResourceNameProperty).DontMapColumn();
        }
    }
}
