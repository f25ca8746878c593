/*
 * Describes one row of the list used to create an ASN arrival plan from purchase orders. A row
 * holds the order, an optional detail line, the order and line numbers as text, the material code
 * and name, the purchased quantity, the unplanned quantity and the quantity planned now. The class
 * names CreateArrivalPlanPoDtlCriteria as its condition query type, which ties these rows to that
 * criteria's filters. Every field is a registered managed property, read and written through the
 * property or reference helpers. Nothing is computed inside the class.
 */
using System;
using CYVIVO.Common;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Warehouses;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt.ArrivalPlans
{
    /// <summary>
    /// 创建采购ASN单的列表数据
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(CreateArrivalPlanPoDtlCriteria))]
    public class CreateArrivalPlanPoDtlViewModel : ViewModel
    {
        #region 采购订单

        /// <summary>
        /// A required reference. The id is stored as a double, and the getter casts it to a
        /// non-nullable double, so every row is expected to carry an order id.
        /// </summary>
        [Label("采购订单")]
        public static readonly IRefIdProperty PurchaseOrderIdProperty = P<CreateArrivalPlanPoDtlViewModel>.RegisterRefId<double>(e => e.PurchaseOrderId, ReferenceType.Required);
        /// <summary>
        /// 采购订单
        /// </summary>
        public double PurchaseOrderId
        {
            get { return (double)GetRefId(PurchaseOrderIdProperty); }
            set { SetRefId(PurchaseOrderIdProperty, value); }
        }

        /// <summary>
        /// Keyed by PurchaseOrderIdProperty, so it resolves the order whose id that property holds.
        /// </summary>
        public static readonly RefEntityProperty<PurchaseOrder> PurchaseOrderProperty = P<CreateArrivalPlanPoDtlViewModel>.RegisterRef(e => e.PurchaseOrder, PurchaseOrderIdProperty);
        /// <summary>
        /// 采购订单
        /// </summary>
        public PurchaseOrder PurchaseOrder
        {
            get { return GetRefEntity<PurchaseOrder>(PurchaseOrderProperty); }
            set { SetRefEntity(PurchaseOrderProperty, value); }
        }
        #endregion

        #region 采购订单明细
        /// <summary>
        /// Optional, unlike the order reference, so a row may lack a detail line. In that case the
        /// getter returns null instead of an id.
        /// </summary>
        [Label("采购订单明细")]
        public static readonly IRefIdProperty PurchaseOrderDetailIdProperty = P<CreateArrivalPlanPoDtlViewModel>.RegisterRefId<double>(e => e.PurchaseOrderDetailId, ReferenceType.Optional);
        /// <summary>
        /// 采购订单明细
        /// </summary>
        public double? PurchaseOrderDetailId
        {
            get { return (double?)GetRefNullableId(PurchaseOrderDetailIdProperty); }
            set { SetRefNullableId(PurchaseOrderDetailIdProperty, value); }
        }

        /// <summary>
        /// Paired with PurchaseOrderDetailIdProperty. When no id is set, there is no detail line
        /// for it to resolve.
        /// </summary>
        public static readonly RefEntityProperty<PurchaseOrderDetail> PurchaseOrderDetailProperty = P<CreateArrivalPlanPoDtlViewModel>.RegisterRef(e => e.PurchaseOrderDetail, PurchaseOrderDetailIdProperty);
        /// <summary>
        /// 采购订单明细
        /// </summary>
        public PurchaseOrderDetail PurchaseOrderDetail
        {
            get { return GetRefEntity<PurchaseOrderDetail>(PurchaseOrderDetailProperty); }
            set { SetRefEntity(PurchaseOrderDetailProperty, value); }
        }
        #endregion

        #region 未计划数量
        /// <summary>
        /// Stored as a decimal, like PlanQty and Quantity, so fractional quantities stay exact.
        /// Nothing in this class links its value to Quantity or PlanQty.
        /// </summary>
        [Label("未计划数量")]
        public static readonly Property<decimal> UnPlanQtyProperty = P<CreateArrivalPlanPoDtlViewModel>.Register<decimal>(e => e.UnPlanQty);
        /// <summary>
        /// 未计划数量
        /// </summary>
        public decimal UnPlanQty
        {
            get { return GetProperty(UnPlanQtyProperty); }
            set { SetProperty(UnPlanQtyProperty, value); }
        }
        #endregion

        #region 本次计划数量
        /// <summary>
        /// The quantity for the plan being created now. It is shown under the label 预计数量 and kept
        /// apart from UnPlanQty.
        /// </summary>
        [Label("预计数量")]
        public static readonly Property<decimal> PlanQtyProperty = P<CreateArrivalPlanPoDtlViewModel>.Register<decimal>(e => e.PlanQty);
        /// <summary>
        /// 本次计划数量
        /// </summary>
        public decimal PlanQty
        {
            get { return GetProperty(PlanQtyProperty); }
            set { SetProperty(PlanQtyProperty, value); }
        }
        #endregion
        #region 采购单号
        /// <summary>
        /// The order number as plain text alongside the PurchaseOrder reference, so a row carries
        /// the number without loading the order.
        /// </summary>
        [Label("采购单号")]
        public static readonly Property<string> PurchaseOrderNoProperty = P<CreateArrivalPlanPoDtlViewModel>.Register(e => e.PurchaseOrderNo);
        /// <summary>
        /// 采购单号
        /// </summary>
        public string PurchaseOrderNo
        {
            get { return GetProperty(PurchaseOrderNoProperty); }
            set { SetProperty(PurchaseOrderNoProperty, value); }
        }
        #endregion

        #region 行号
        /// <summary>
        /// The line number is kept as a string, not a number, so it compares and sorts as text.
        /// </summary>
        [Label("采购明细行号")]
        public static readonly Property<string> PoDtlLineNoProperty = P<CreateArrivalPlanPoDtlViewModel>.Register(e => e.PoDtlLineNo);
        /// <summary>
        /// 行号
        /// </summary>
        public string PoDtlLineNo
        {
            get { return GetProperty(PoDtlLineNoProperty); }
            set { SetProperty(PoDtlLineNoProperty, value); }
        }
        #endregion

        #region 采购数量
        /// <summary>
        /// The ordered quantity of the line, held in the same row as UnPlanQty and PlanQty so the
        /// three can be read together.
        /// </summary>
        [Label("采购数量")]
        public static readonly Property<decimal> QuantityProperty = P<CreateArrivalPlanPoDtlViewModel>.Register<decimal>(e => e.Quantity);
        /// <summary>
        /// 采购数量
        /// </summary>
        public decimal Quantity
        {
            get { return GetProperty(QuantityProperty); }
            set { SetProperty(QuantityProperty, value); }
        }
        #endregion

        #region 物料编码
        /// <summary>
        /// A material code copied into the row as a plain string. It matches the criteria's
        /// ItemCode filter by name only.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<CreateArrivalPlanPoDtlViewModel>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        #endregion

        #region 物料名称
        /// <summary>
        /// A material name as a plain string, matching the criteria's ItemName filter by name only.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<CreateArrivalPlanPoDtlViewModel>.Register(e => e.ItemName);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        #endregion
    }
}
