/*
 * Defines a stock-order label: one numbered label tied to an order and to one of its detail lines.
 * It carries the item, lot, package, quantities, receive state, receiver and the outbound document
 * it shipped on. Unlike a detail line, it is a root entity with a normal reference to its order,
 * so StockOrderSnService queries it directly by order, detail line or label number.
 * StockOrderSnConfig maps it to STOCK_ORDER_SN.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.LES.Commons;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.Warehouses;
using Transaction = CYVIVO.Inventory.Transactions.Transaction;
using WorkOrder = CYVIVO.Core.WorkOrders.WorkOrder;

namespace CYVIVO.LES.StockOrders
{
    /// <summary>
    /// 备料单标签（序列号）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("备料单标签")]
    public class StockOrderSn : DataEntity
    {
        /// <summary>
        /// A Normal reference rather than Parent, so labels are not owned by the order aggregate
        /// the way detail lines are.
        /// </summary>
        [Label("备料单")]
        public static readonly IRefIdProperty StockOrderIdProperty = P<StockOrderSn>.RegisterRefId(e => e.StockOrderId, ReferenceType.Normal);
        public double StockOrderId
        {
            get { return (double)GetRefId(StockOrderIdProperty); }
            set { SetRefId(StockOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<StockOrder> StockOrderProperty = P<StockOrderSn>.RegisterRef(e => e.StockOrder, StockOrderIdProperty);
        public StockOrder StockOrder
        {
            get { return GetRefEntity(StockOrderProperty); }
            set { SetRefEntity(StockOrderProperty, value); }
        }

        /// <summary>
        /// Required, since the id is non-nullable. GetStockOrderSnByDtId selects labels by this
        /// value.
        /// </summary>
        [Label("备料单明细")]
        public static readonly IRefIdProperty StockOrderDetailIdProperty = P<StockOrderSn>.RegisterRefId(e => e.StockOrderDetailId, ReferenceType.Normal);
        public double StockOrderDetailId
        {
            get { return (double)GetRefId(StockOrderDetailIdProperty); }
            set { SetRefId(StockOrderDetailIdProperty, value); }
        }
        public static readonly RefEntityProperty<StockOrderDetail> StockOrderDetailProperty = P<StockOrderSn>.RegisterRef(e => e.StockOrderDetail, StockOrderDetailIdProperty);
        public StockOrderDetail StockOrderDetail
        {
            get { return GetRefEntity(StockOrderDetailProperty); }
            set { SetRefEntity(StockOrderDetailProperty, value); }
        }

        /// <summary>
        /// A view property read through StockOrder.No and not stored on the label, in contrast to
        /// the stored StockOrderNo on detail lines.
        /// </summary>
        [Label("备料单号")]
        public static readonly Property<string> StockOrderNoProperty = P<StockOrderSn>.RegisterView(e => e.StockOrderNo, p => p.StockOrder.No);
        public string StockOrderNo
        {
            get { return GetProperty(StockOrderNoProperty); }
            set { SetProperty(StockOrderNoProperty, value); }
        }

        /// <summary>
        /// The label number that all lookups match on. Nothing here makes it unique, so
        /// GetStockOrderSnBySn takes the row with the highest Id when several share it.
        /// </summary>
        [Label("标签号")]
        public static readonly Property<string> SnProperty = P<StockOrderSn>.Register(e => e.Sn);
        public string Sn
        {
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }

        [Label("包装号")]
        public static readonly Property<string> PackageNoProperty = P<StockOrderSn>.Register(e => e.PackageNo);
        public string PackageNo
        {
            get { return GetProperty(PackageNoProperty); }
            set { SetProperty(PackageNoProperty, value); }
        }

        /// <summary>
        /// ItemId is required, as it is on detail lines.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<StockOrderSn>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<StockOrderSn>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        [Label("批次")]
        public static readonly Property<string> LotNoProperty = P<StockOrderSn>.Register(e => e.LotNo);
        public string LotNo
        {
            get { return GetProperty(LotNoProperty); }
            set { SetProperty(LotNoProperty, value); }
        }

        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<StockOrderSn>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        [Label("发货数量")]
        public static readonly Property<decimal> ShipQtyProperty = P<StockOrderSn>.Register(e => e.ShipQty);
        public decimal ShipQty
        {
            get { return GetProperty(ShipQtyProperty); }
            set { SetProperty(ShipQtyProperty, value); }
        }

        /// <summary>
        /// Nullable, unlike Qty and ShipQty above, so it can be left unset where those two always
        /// hold a value.
        /// </summary>
        [Label("退料数量")]
        public static readonly Property<decimal?> ReturnQtyProperty = P<StockOrderSn>.Register(e => e.ReturnQty);
        public decimal? ReturnQty
        {
            get { return GetProperty(ReturnQtyProperty); }
            set { SetProperty(ReturnQtyProperty, value); }
        }

        /// <summary>
        /// Nullable. A label with no state is never returned by GetStockOrderSnsForReturn, which
        /// accepts only Received, ManualReceived and PartReturn.
        /// </summary>
        [Label("接收状态")]
        public static readonly Property<ReceiveState?> StateProperty = P<StockOrderSn>.Register(e => e.State);
        public ReceiveState? State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// The receiver and receive time are both nullable, so either can be left empty.
        /// </summary>
        [Label("接收人")]
        public static readonly IRefIdProperty ReceiveByIdProperty = P<StockOrderSn>.RegisterRefId(e => e.ReceiveById, ReferenceType.Normal);
        public double? ReceiveById
        {
            get { return (double?)GetRefNullableId(ReceiveByIdProperty); }
            set { SetRefNullableId(ReceiveByIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> ReceiveByProperty = P<StockOrderSn>.RegisterRef(e => e.ReceiveBy, ReceiveByIdProperty);
        public Employee ReceiveBy
        {
            get { return GetRefEntity(ReceiveByProperty); }
            set { SetRefEntity(ReceiveByProperty, value); }
        }

        [Label("接收时间")]
        public static readonly Property<DateTime?> ReceiveTimeProperty = P<StockOrderSn>.Register(e => e.ReceiveTime);
        public DateTime? ReceiveTime
        {
            get { return GetProperty(ReceiveTimeProperty); }
            set { SetProperty(ReceiveTimeProperty, value); }
        }

        /// <summary>
        /// The outbound document number and its line number are stored as plain strings with no
        /// entity reference.
        /// </summary>
        [Label("出库单号")]
        public static readonly Property<string> SoNoProperty = P<StockOrderSn>.Register(e => e.SoNo);
        public string SoNo
        {
            get { return GetProperty(SoNoProperty); }
            set { SetProperty(SoNoProperty, value); }
        }

        [Label("出库单行号")]
        public static readonly Property<string> SoLineNoProperty = P<StockOrderSn>.Register(e => e.SoLineNo);
        public string SoLineNo
        {
            get { return GetProperty(SoLineNoProperty); }
            set { SetProperty(SoLineNoProperty, value); }
        }
    }

    internal class StockOrderSnConfig : EntityConfig<StockOrderSn>
    {
        protected override void ConfigMeta()
        {
            // Every registered property is mapped to a column of STOCK_ORDER_SN.
            Meta.MapTable("STOCK_ORDER_SN").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
