/*
 * Adds a labelled work order number extension property to flow instance query criteria. Only a
 * getter is declared here, unlike the flow task criteria item code.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.WorkFlow.Base.FlowInstances;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.WorkFlow.Base.FlowDefinitions;

namespace CYVIVO.DataTrace.Business.WorkFlowExtensions
{
    [CompiledPropertyDeclarer]
    public static class FlowInstanceCriteriaExt
    {
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<FlowInstanceCriteria>.RegisterExtension<string>("WorkOrderNo", typeof(FlowInstanceCriteriaExt));
        public static string GetWorkOrderNo(this FlowInstanceCriteria me) => me.GetProperty(WorkOrderNoProperty);
    }
}
