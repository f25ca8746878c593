/*
 * Gives the work order an optional link to its WorkOrderRoutingLayout, stored as a nullable id
 * with an entity property registered over it.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    public partial class WorkOrder
    {
        /// <summary>
        /// 工单工艺流程图
        /// </summary>
        [Label("工艺流程图")]
        public static readonly IRefIdProperty LayoutIdProperty = P<WorkOrder>.RegisterRefId(e => e.LayoutId, ReferenceType.Normal);
        public double? LayoutId
        {
            // Nullable ref-id accessors, so an order without a layout has LayoutId null rather
            // than a zero id.
            get { return (double?)GetRefNullableId(LayoutIdProperty); }
            set { SetRefNullableId(LayoutIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkOrderRoutingLayout> LayoutProperty = P<WorkOrder>.RegisterRef(e => e.Layout, LayoutIdProperty);
        public WorkOrderRoutingLayout Layout
        {
            get { return GetRefEntity(LayoutProperty); }
            set { SetRefEntity(LayoutProperty, value); }
        }
    }
}
