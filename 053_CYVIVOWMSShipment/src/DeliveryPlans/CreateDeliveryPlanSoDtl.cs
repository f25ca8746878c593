/*
 * A single row for picking sale-order lines when a delivery plan is created. It is the query
 * result of CreateDeliveryPlanSoDtlCriteria, whose Fetch hands the criteria to
 * DeliveryPlanController to build the list. Each row ties a sale order and one of its detail lines
 * together by reference. It carries the ordered, unshipped and to-ship quantities, plus editable
 * shipping fields such as car number, planned date, shipment number, lading bill and cabinet type.
 * Customer, item and unit text is read through the two references. Every value sits in a
 * statically registered property slot and is read or written through GetProperty/SetProperty or
 * the reference helpers.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.SO.SaleOrders;
using CYVIVO.Items.Items;
using CYVIVO.Services;

namespace CYVIVO.WMS.Shipment.DeliveryPlans
{
    /// <summary>
    /// ConditionQueryType names the criteria type whose fields filter the query that fills rows of
    /// this view model.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(CreateDeliveryPlanSoDtlCriteria))]
    public class CreateDeliveryPlanSoDtl : ViewModel
    {
        /// <summary>
        /// Id half of the sale order reference; SaleOrderProperty below is registered against it,
        /// so both describe one reference.
        /// </summary>
        [Label("销售订单")]
        public static readonly IRefIdProperty SaleOrderIdProperty = P<CreateDeliveryPlanSoDtl>.RegisterRefId(e => e.SaleOrderId);
        public double SaleOrderId
        {
            // The stored id is cast to double, the key type used for this reference.
            get { return (double)GetRefId(SaleOrderIdProperty); }
            set { SetRefId(SaleOrderIdProperty, value); }
        }
        /// <summary>
        /// Entity half of the sale order reference; CustomerCode and CustomerName are view
        /// properties whose paths start from here.
        /// </summary>
        public static readonly RefEntityProperty<SaleOrder> SaleOrderProperty = P<CreateDeliveryPlanSoDtl>.RegisterRef(e => e.SaleOrder, SaleOrderIdProperty);
        public SaleOrder SaleOrder
        {
            get { return GetRefEntity(SaleOrderProperty); }
            set { SetRefEntity(SaleOrderProperty, value); }
        }

        /// <summary>
        /// Id half of the reference to the one sale order line this row stands for;
        /// SaleOrderDetailProperty is bound to it.
        /// </summary>
        [Label("属性名")]
        public static readonly IRefIdProperty SaleOrderDetailIdProperty = P<CreateDeliveryPlanSoDtl>.RegisterRefId(e => e.SaleOrderDetailId);
        public double SaleOrderDetailId
        {
            get { return (double)GetRefId(SaleOrderDetailIdProperty); }
            set { SetRefId(SaleOrderDetailIdProperty, value); }
        }
        /// <summary>
        /// Entity half of the detail reference; ItemCode, ItemName and UnitName read their values
        /// through it.
        /// </summary>
        public static readonly RefEntityProperty<SaleOrderDetail> SaleOrderDetailProperty = P<CreateDeliveryPlanSoDtl>.RegisterRef(e => e.SaleOrderDetail, SaleOrderDetailIdProperty);
        public SaleOrderDetail SaleOrderDetail
        {
            get { return GetRefEntity(SaleOrderDetailProperty); }
            set { SetRefEntity(SaleOrderDetailProperty, value); }
        }

        #region 字段

        /// <summary>
        /// 订货数
        /// </summary>
        [Label("订货数")]
        public static readonly Property<decimal> QtyProperty = P<CreateDeliveryPlanSoDtl>.Register(e => e.Qty);
        /// <summary>
        /// 订货数
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 未发货数
        /// </summary>
        [Label("未发货数量")]
        public static readonly Property<decimal> UnShipQtyProperty = P<CreateDeliveryPlanSoDtl>.Register(e => e.UnShipQty);
        /// <summary>
        /// 未发货数
        /// </summary>
        public decimal UnShipQty
        {
            get { return GetProperty(UnShipQtyProperty); }
            set { SetProperty(UnShipQtyProperty, value); }
        }

        /// <summary>
        /// 发货数
        /// </summary>
        [Label("发货数量")]
        public static readonly Property<decimal> ShipQtyProperty = P<CreateDeliveryPlanSoDtl>.Register(e => e.ShipQty);
        /// <summary>
        /// 发货数
        /// </summary>
        public decimal ShipQty
        {
            // ShipQty, UnShipQty and Qty are independent slots, and nothing in this class checks
            // one against another, so any limit on ShipQty must be applied by the code that fills
            // or saves the row.
            get { return GetProperty(ShipQtyProperty); }
            set { SetProperty(ShipQtyProperty, value); }
        }

        /// <summary>
        /// 车牌号
        /// </summary>
        [Label("车牌号")]
        public static readonly Property<string> CarNumberProperty = P<CreateDeliveryPlanSoDtl>.Register(e => e.CarNumber);
        /// <summary>
        /// 车牌号
        /// </summary>
        public string CarNumber
        {
            get { return GetProperty(CarNumberProperty); }
            set { SetProperty(CarNumberProperty, value); }
        }

        /// <summary>
        /// 计划交货日期
        /// </summary>
        [Label("计划交货日期")]
        public static readonly Property<DateTime?> PlanDeliveryDateProperty = P<CreateDeliveryPlanSoDtl>.Register(e => e.PlanDeliveryDate);
        /// <summary>
        /// 计划交货日期
        /// </summary>
        public DateTime? PlanDeliveryDate
        {
            // Nullable, so a row can have no planned delivery date.
            get { return GetProperty(PlanDeliveryDateProperty); }
            set { SetProperty(PlanDeliveryDateProperty, value); }
        }

        /// <summary>
        /// 运编号
        /// </summary>
        [Label("运编号")]
        public static readonly Property<string> ShipmentNumberProperty = P<CreateDeliveryPlanSoDtl>.Register(e => e.ShipmentNumber);
        /// <summary>
        /// 运编号
        /// </summary>
        public string ShipmentNumber
        {
            get { return GetProperty(ShipmentNumberProperty); }
            set { SetProperty(ShipmentNumberProperty, value); }
        }

        /// <summary>
        /// 提单号
        /// </summary>
        [Label("提单号")]
        public static readonly Property<string> LadingBillNoProperty = P<CreateDeliveryPlanSoDtl>.Register(e => e.LadingBillNo);
        /// <summary>
        /// 提单号
        /// </summary>
        public string LadingBillNo
        {
            get { return GetProperty(LadingBillNoProperty); }
            set { SetProperty(LadingBillNoProperty, value); }
        }

        //柜型/车型
        [Label("柜型/车型")]
        public static readonly Property<string> CabinetTypeProperty = P<CreateDeliveryPlanSoDtl>.Register(e => e.CabinetType);
        public string CabinetType
        {
            get { return GetProperty(CabinetTypeProperty); }
            set { SetProperty(CabinetTypeProperty, value); }
        }

        /// <summary>
        /// 客户编码
        /// </summary>
        [Label("客户编码")]
        public static readonly Property<string> CustomerCodeProperty = P<CreateDeliveryPlanSoDtl>.RegisterView(e => e.CustomerCode, p => p.SaleOrder.Customer.Code);
        /// <summary>
        /// 客户编码
        /// </summary>
        public string CustomerCode
        {
            // Read-only: the value is resolved along the registered view path
            // SaleOrder.Customer.Code, so it follows the referenced sale order rather than being
            // assigned.
            get { return GetProperty(CustomerCodeProperty); }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<CreateDeliveryPlanSoDtl>.RegisterView(e => e.CustomerName, p => p.SaleOrder.Customer.Name);
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            // Follows SaleOrder.Customer.Name the same way as CustomerCode and likewise has no
            // setter.
            get { return GetProperty(CustomerNameProperty); }
        }

        /// <summary>
        /// View property traced through SaleOrderDetail.Item.Code and capped at 240 characters;
        /// unlike the customer fields it also declares a setter.
        /// </summary>
        [MaxLength(240)]
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<CreateDeliveryPlanSoDtl>.RegisterView(e => e.ItemCode, p => p.SaleOrderDetail.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// Same pattern as ItemCode, reading SaleOrderDetail.Item.Name, with the same 240-character
        /// limit and a setter.
        /// </summary>
        [MaxLength(240)]
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<CreateDeliveryPlanSoDtl>.RegisterView(e => e.ItemName, p => p.SaleOrderDetail.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// Reads the unit name from the detail line's Unit rather than from the item, and has no
        /// length limit attached.
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<CreateDeliveryPlanSoDtl>.RegisterView(e => e.UnitName, p => p.SaleOrderDetail.Unit.Name);
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
            set { SetProperty(UnitNameProperty, value); }
        }
        #endregion
    }
}
