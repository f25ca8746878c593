/*
 * Adds work order id and number plus item id and code to flow instances as extension properties.
 * Each one pairs a static registration with get and set extension methods that pass through
 * GetProperty and SetProperty on the instance.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.WorkFlow.Base.FlowInstances;

namespace CYVIVO.DataTrace.Business.WorkFlowExtensions
{
    [CompiledPropertyDeclarer]
    public static class FlowInstanceExt
    {
        /// <summary>
        /// Nullable, so an instance with no work order can keep no id instead of zero.
        /// </summary>
        public static readonly Property<double?> WorkOrderIdProperty = P<FlowInstance>.RegisterExtension<double?>("WorkOrderId", typeof(FlowInstanceExt));
        public static double? GetWorkOrderId(this FlowInstance me) => me.GetProperty(WorkOrderIdProperty);
        public static void SetWorkOrderId(this FlowInstance me, double? value) => me.SetProperty(WorkOrderIdProperty, value);

        /// <summary>
        /// The only one of these four properties with a display label.
        /// </summary>
        [ObjectModel.Label("工单")]
        public static readonly Property<string> WorkOrderNoProperty = P<FlowInstance>.RegisterExtension<string>("WorkOrderNo", typeof(FlowInstanceExt));
        public static string GetWorkOrderNo(this FlowInstance me) => me.GetProperty(WorkOrderNoProperty);
        public static void SetWorkOrderNo(this FlowInstance me, string value) => me.SetProperty(WorkOrderNoProperty, value);

        /// <summary>
        /// Nullable, like WorkOrderId, so an instance without an item can carry no id.
        /// </summary>
        public static readonly Property<double?> ItemIdProperty = P<FlowInstance>.RegisterExtension<double?>("ItemId", typeof(FlowInstanceExt));
        public static double? GetItemId(this FlowInstance me) => me.GetProperty(ItemIdProperty);
        public static void SetItemId(this FlowInstance me, double? value) => me.SetProperty(ItemIdProperty, value);

        public static readonly Property<string> ItemCodeProperty = P<FlowInstance>.RegisterExtension<string>("ItemCode", typeof(FlowInstanceExt));
        public static string GetItemCode(this FlowInstance me) => me.GetProperty(ItemCodeProperty);
        public static void SetItemCode(this FlowInstance me, string value) => me.SetProperty(ItemCodeProperty, value);
    }

}
