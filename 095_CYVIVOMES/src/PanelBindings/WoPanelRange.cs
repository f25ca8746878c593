/*
 * Defines a root entity for panel code ranges claimed by a work order. It extends PanelRange with
 * a WorkOrder reference, kept both as a numeric id and as the referenced entity. Conditional
 * queries run through WoPanelRangeCriteria. A domain controller type is declared alongside it.
 */
namespace CYVIVO.MES.PanelBindings
{
    using System;
using CYVIVO.Barcodes.Panels;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.MES.WorkOrders;

    /// <summary>
    /// 拼板码领用
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(WoPanelRangeCriteria))]
    [Label("拼板码领用")]
    public class WoPanelRange : PanelRange
    {
        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<WoPanelRange>.RegisterRefId(e => e.WorkOrderId);
        public double WorkOrderId
        {
            // GetRefId returns the stored reference id, which is cast to double to match this
            // property's type.
            get => (double)this.GetRefId(WorkOrderIdProperty);
            set => this.SetRefId(WorkOrderIdProperty, value);
        }
        /// <summary>
        /// Registered with WorkOrderIdProperty, so the WorkOrder entity and WorkOrderId refer to
        /// the same reference.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<WoPanelRange>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get => this.GetRefEntity(WorkOrderProperty);
            set => this.SetRefEntity(WorkOrderProperty, value);
        }
    }

    /// <summary>
    /// Declares no members of its own, so anything it does comes from DomainController.
    /// </summary>
    public class WoPanelRangeController : DomainController
    {

    }
}
