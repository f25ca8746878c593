/*
 * Holds the state of the work-order picker dialog. ChangeWorkOrderCommand creates it with the
 * current workcell and shows it. When the dialog closes with Result 0, the command reads WorkOrder
 * to decide whether to switch.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WorkOrders;
using System;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    /// <summary>
    /// 更换工单：在当前工位（产线、工序）可选的工单中选一个工单
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("更换工单")]
    public class ChangeWorkOrderViewModel : ViewModel
    {
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<ChangeWorkOrderViewModel>.RegisterRefId(e => e.WorkOrderId);
        /// <summary>
        /// 选中的工单 Id（未选时为空）
        /// </summary>
        public double? WorkOrderId
        {
            // Null while nothing is chosen; in that case the command closes the dialog without
            // switching.
            get { return (double?)GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// Registered against WorkOrderIdProperty, so WorkOrder is the entity for the id stored
        /// there.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<ChangeWorkOrderViewModel>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// 选中的工单
        /// </summary>
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        [Label("显示已完工工单")]
        public static readonly Property<bool> IsShowFinishOrderProperty = P<ChangeWorkOrderViewModel>.Register(e => e.IsShowFinishOrder);
        /// <summary>
        /// 可选工单中是否包括已完工的工单
        /// </summary>
        public bool IsShowFinishOrder
        {
            get { return GetProperty(IsShowFinishOrderProperty); }
            set { SetProperty(IsShowFinishOrderProperty, value); }
        }

        /// <summary>
        /// 当前工位（可选工单按它的产线与工序取）
        /// </summary>
        public Workcell Workcell { get; set; }

        public ChangeWorkOrderViewModel() : base()
        {
        }

        /// <summary>
        /// The constructor used by the command; the parameterless one leaves Workcell null.
        /// </summary>
        public ChangeWorkOrderViewModel(Workcell workcell) : this()
        {
            this.Workcell = workcell;
        }
    }
}
