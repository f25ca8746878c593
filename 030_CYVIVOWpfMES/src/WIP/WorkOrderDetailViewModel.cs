/*
 * Defines a serializable root view model carrying one optional work order. The order is stored as
 * a nullable id property paired with a reference property registered against it.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders;

namespace CYVIVO.Wpf.MES.WIP
{
    [Serializable]
    [RootEntity]
    public class WorkOrderDetailViewModel : ViewModel
    {
        public WorkOrderDetailViewModel() { }

        /// <summary>
        /// WorkOrderProperty below is registered against this id property, which pairs the
        /// WorkOrder reference with WorkOrderId.
        /// </summary>
        public static readonly IRefIdProperty WorkOrderIdProperty = P<WorkOrderDetailViewModel>
            .RegisterRefId<double>(e => e.WorkOrderId);

        public Double? WorkOrderId
        {
            get
            {
                // Null means no work order is set.
                return (double?)this.GetRefNullableId(WorkOrderIdProperty);
            }
            set
            {
                this.SetRefNullableId(WorkOrderIdProperty, value);
            }
        }

        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<WorkOrderDetailViewModel>
            .RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);

        public WorkOrder WorkOrder
        {
            get
            {
                return this.GetRefEntity(WorkOrderProperty);
            }
            set
            {
                this.SetRefEntity(WorkOrderProperty, value);
            }
        }
    }
}
