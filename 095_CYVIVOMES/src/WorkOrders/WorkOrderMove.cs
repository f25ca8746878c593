/*
 * A trimmed-down root entity that holds a work order's number, quantities, state, type, order
 * codes, panel fields and workshop. Every value lives in the framework's managed-property store.
 * Each static Property<T> is registered from a lambda that names its CLR property, and that CLR
 * property only forwards to GetProperty or SetProperty with the same key. Product, panel work
 * order and workshop are registered with plain Register, not RegisterRefId. They are therefore
 * bare id values rather than navigable references, and callers who need those records must load
 * them separately.
 */
using System;
using CYVIVO;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单（移转/包装用的精简视图，映射见 WorkOrderMoveConfig）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工单")]
    public class WorkOrderMove : DataEntity
    {
        /// <summary>
        /// The static key and the CLR property form a pair. The lambda passed to Register names the
        /// property whose getter and setter read and write under that key, so renaming one means
        /// updating the other.
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> NoProperty = P<WorkOrderMove>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// The quantities are decimal, so fractional amounts are kept exactly. PlanQty, PrintedQty,
        /// OnlineQty and ScrapQty are each stored on their own, and nothing in this class derives
        /// one from another.
        /// </summary>
        [Label("计划数量")]
        public static readonly Property<decimal> PlanQtyProperty = P<WorkOrderMove>.Register(e => e.PlanQty);
        public decimal PlanQty
        {
            get { return GetProperty(PlanQtyProperty); }
            set { SetProperty(PlanQtyProperty, value); }
        }

        [Label("已打印数量")]
        public static readonly Property<decimal> PrintedQtyProperty = P<WorkOrderMove>.Register(e => e.PrintedQty);
        public decimal PrintedQty
        {
            get { return GetProperty(PrintedQtyProperty); }
            set { SetProperty(PrintedQtyProperty, value); }
        }

        /// <summary>
        /// ProductId is a plain double value, not a reference property, so no product entity can be
        /// reached from here. Ids in this model are doubles throughout.
        /// </summary>
        [Label("产品")]
        public static readonly Property<double> ProductIdProperty = P<WorkOrderMove>.Register(e => e.ProductId);
        public double ProductId
        {
            get { return GetProperty(ProductIdProperty); }
            set { SetProperty(ProductIdProperty, value); }
        }

        /// <summary>
        /// The pause flag uses the YesNo type rather than bool, unlike IsPanelWorkOrder below, so
        /// checks must compare against YesNo values.
        /// </summary>
        [Label("是否暂停")]
        public static readonly Property<YesNo> IsPauseProperty = P<WorkOrderMove>.Register(e => e.IsPause);
        public YesNo IsPause
        {
            get { return GetProperty(IsPauseProperty); }
            set { SetProperty(IsPauseProperty, value); }
        }

        [Label("上线数量")]
        public static readonly Property<decimal> OnlineQtyProperty = P<WorkOrderMove>.Register(e => e.OnlineQty);
        public decimal OnlineQty
        {
            get { return GetProperty(OnlineQtyProperty); }
            set { SetProperty(OnlineQtyProperty, value); }
        }

        [Label("报废数量")]
        public static readonly Property<decimal> ScrapQtyProperty = P<WorkOrderMove>.Register(e => e.ScrapQty);
        public decimal ScrapQty
        {
            get { return GetProperty(ScrapQtyProperty); }
            set { SetProperty(ScrapQtyProperty, value); }
        }

        /// <summary>
        /// State and WorkOrderType use types from CYVIVO.Core.WorkOrders rather than types declared
        /// in this namespace.
        /// </summary>
        [Label("状态")]
        public static readonly Property<WorkOrderState> StateProperty = P<WorkOrderMove>.Register(e => e.State);
        public WorkOrderState State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        [Label("工单类型")]
        public static readonly Property<WorkOrderType> WorkOrderTypeProperty = P<WorkOrderMove>.Register(e => e.WorkOrderType);
        public WorkOrderType WorkOrderType
        {
            get { return GetProperty(WorkOrderTypeProperty); }
            set { SetProperty(WorkOrderTypeProperty, value); }
        }

        [Label("工艺单号")]
        public static readonly Property<string> ProcessTechOrderCodeProperty = P<WorkOrderMove>.Register(e => e.ProcessTechOrderCode);
        public string ProcessTechOrderCode
        {
            get { return GetProperty(ProcessTechOrderCodeProperty); }
            set { SetProperty(ProcessTechOrderCodeProperty, value); }
        }

        /// <summary>
        /// BeforeTechOrderCode is a separate stored string next to ProcessTechOrderCode. Neither is
        /// computed from the other here.
        /// </summary>
        [Label("前工艺单号")]
        public static readonly Property<string> BeforeTechOrderCodeProperty = P<WorkOrderMove>.Register(e => e.BeforeTechOrderCode);
        public string BeforeTechOrderCode
        {
            get { return GetProperty(BeforeTechOrderCodeProperty); }
            set { SetProperty(BeforeTechOrderCodeProperty, value); }
        }

        [Label("生产订单号")]
        public static readonly Property<string> ProductionOrderCodeProperty = P<WorkOrderMove>.Register(e => e.ProductionOrderCode);
        public string ProductionOrderCode
        {
            get { return GetProperty(ProductionOrderCodeProperty); }
            set { SetProperty(ProductionOrderCodeProperty, value); }
        }

        /// <summary>
        /// IsPanelWorkOrder and PanelWorkOrderId are independent values. This class does not tie
        /// the nullable id to the flag.
        /// </summary>
        [Label("是否拼板工单")]
        public static readonly Property<bool> IsPanelWorkOrderProperty = P<WorkOrderMove>.Register(e => e.IsPanelWorkOrder);
        public bool IsPanelWorkOrder
        {
            get { return GetProperty(IsPanelWorkOrderProperty); }
            set { SetProperty(IsPanelWorkOrderProperty, value); }
        }

        [Label("拼板工单")]
        public static readonly Property<double?> PanelWorkOrderIdProperty = P<WorkOrderMove>.Register(e => e.PanelWorkOrderId);
        public double? PanelWorkOrderId
        {
            get { return GetProperty(PanelWorkOrderIdProperty); }
            set { SetProperty(PanelWorkOrderIdProperty, value); }
        }

        /// <summary>
        /// PanelQty is an int, while the other quantities on this entity are decimal.
        /// </summary>
        [Label("拼板数")]
        public static readonly Property<int> PanelQtyProperty = P<WorkOrderMove>.Register(e => e.PanelQty);
        public int PanelQty
        {
            get { return GetProperty(PanelQtyProperty); }
            set { SetProperty(PanelQtyProperty, value); }
        }

        /// <summary>
        /// WorkShopId is nullable, so a work order read through this view may have no workshop.
        /// Check HasValue before using it.
        /// </summary>
        [Label("车间")]
        public static readonly Property<double?> WorkShopIdProperty = P<WorkOrderMove>.Register(e => e.WorkShopId);
        public double? WorkShopId
        {
            get { return GetProperty(WorkShopIdProperty); }
            set { SetProperty(WorkShopIdProperty, value); }
        }
    }
}
