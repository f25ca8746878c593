/*
 * Adds a ResourceName string extension property to flow tasks, with get and set accessors.
 * FlowTaskExtConfig keeps it out of the mapped database columns.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.WorkFlow.Base.FlowInstances;

namespace CYVIVO.DataTrace.Business.WorkFlowExtensions
{
    [CompiledPropertyDeclarer]
    public static class FlowTaskExt
    {
        public static readonly Property<string> ResourceNameProperty = P<FlowTask>.RegisterExtension<string>("ResourceName", typeof(FlowTaskExt));
        public static string GetResourceName(this FlowTask me) => me.GetProperty(ResourceNameProperty);
        public static void SetResourceName(this FlowTask me, string value) => me.SetProperty(ResourceNameProperty, value);
    }
}
