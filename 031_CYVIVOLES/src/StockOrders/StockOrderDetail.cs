/*
 * Defines a detail line of a stock-preparation order. A line holds the item and its extended
 * attribute; the demanded, shipped, received and returned quantities; the demand time; the source
 * warehouse and location; ERP identifiers; and a manual-receipt flag. It is a child entity tied to
 * its order through a parent reference, and StockOrderDetailConfig maps it to STOCK_ORDER_DTL.
 * StockOrderService sums Qty, ShipQty and ReceiveQty over an order's lines to set the order's
 * state.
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
    /// 备料单明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("备料单明细")]
    public class StockOrderDetail : DataEntity
    {
        /// <summary>
        /// ReferenceType.Parent makes the order the owner of this line. StockOrderSn, by contrast,
        /// uses a Normal order reference.
        /// </summary>
        [Label("备料单")]
        public static readonly IRefIdProperty StockOrderIdProperty = P<StockOrderDetail>.RegisterRefId(e => e.StockOrderId, ReferenceType.Parent);
        public double StockOrderId
        {
            get { return (double)GetRefId(StockOrderIdProperty); }
            set { SetRefId(StockOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<StockOrder> StockOrderProperty = P<StockOrderDetail>.RegisterRef(e => e.StockOrder, StockOrderIdProperty);
        public StockOrder StockOrder
        {
            get { return GetRefEntity(StockOrderProperty); }
            set { SetRefEntity(StockOrderProperty, value); }
        }

        /// <summary>
        /// A stored copy of the order number, not a view property as on StockOrderSn. It matches
        /// the order's No only if whoever writes the line sets it.
        /// </summary>
        [Label("备料单号")]
        public static readonly Property<string> StockOrderNoProperty = P<StockOrderDetail>.Register(e => e.StockOrderNo);
        public string StockOrderNo
        {
            get { return GetProperty(StockOrderNoProperty); }
            set { SetProperty(StockOrderNoProperty, value); }
        }

        /// <summary>
        /// LineNo is a string, so ordering by it is textual: "10" sorts before "9".
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<StockOrderDetail>.Register(e => e.LineNo);
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// Each line has its own state. UpdateStockOrderState sets only the order's state and
        /// leaves the lines' states as they are.
        /// </summary>
        [Label("状态")]
        public static readonly Property<StockState> StockStateProperty = P<StockOrderDetail>.Register(e => e.StockState);
        public StockState StockState
        {
            get { return GetProperty(StockStateProperty); }
            set { SetProperty(StockStateProperty, value); }
        }

        /// <summary>
        /// ItemId is a required non-nullable id, unlike the nullable warehouse and location ids
        /// below.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<StockOrderDetail>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<StockOrderDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<StockOrderDetail>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// Summed across all lines to give the order's total. Example: two lines of 10 with
        /// ReceiveQty 10 and 0 give 10 of 20 received, so the order becomes PartiallyReceived.
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> QtyProperty = P<StockOrderDetail>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// Separate from Qty; the order-state rollup uses Qty only.
        /// </summary>
        [Label("工单总需求")]
        public static readonly Property<decimal> WoTotalQtyProperty = P<StockOrderDetail>.Register(e => e.WoTotalQty);
        public decimal WoTotalQty
        {
            get { return GetProperty(WoTotalQtyProperty); }
            set { SetProperty(WoTotalQtyProperty, value); }
        }

        /// <summary>
        /// Any positive shipped total marks the order AllShipped or PartiallyShipped, unless
        /// received quantities then override it.
        /// </summary>
        [Label("发货数量")]
        public static readonly Property<decimal> ShipQtyProperty = P<StockOrderDetail>.Register(e => e.ShipQty);
        public decimal ShipQty
        {
            get { return GetProperty(ShipQtyProperty); }
            set { SetProperty(ShipQtyProperty, value); }
        }

        /// <summary>
        /// A positive received total replaces any shipped state set in the same pass. Reaching the
        /// summed Qty gives AllReceived.
        /// </summary>
        [Label("接收数量")]
        public static readonly Property<decimal> ReceiveQtyProperty = P<StockOrderDetail>.Register(e => e.ReceiveQty);
        public decimal ReceiveQty
        {
            get { return GetProperty(ReceiveQtyProperty); }
            set { SetProperty(ReceiveQtyProperty, value); }
        }

        /// <summary>
        /// Not part of the state rollup, so returns do not change the order state.
        /// </summary>
        [Label("退料数量")]
        public static readonly Property<decimal> ReturnQtyProperty = P<StockOrderDetail>.Register(e => e.ReturnQty);
        public decimal ReturnQty
        {
            get { return GetProperty(ReturnQtyProperty); }
            set { SetProperty(ReturnQtyProperty, value); }
        }

        /// <summary>
        /// Non-nullable, so an unset demand time holds DateTime's default value.
        /// </summary>
        [Label("需求时间")]
        public static readonly Property<DateTime> DemandTimeProperty = P<StockOrderDetail>.Register(e => e.DemandTime);
        public DateTime DemandTime
        {
            get { return GetProperty(DemandTimeProperty); }
            set { SetProperty(DemandTimeProperty, value); }
        }

        /// <summary>
        /// The source warehouse and storage location are optional references. ErpWarehouseId below
        /// is a plain id without a reference.
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<StockOrderDetail>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        public double? WarehouseId
        {
            get { return (double?)GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<StockOrderDetail>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<StockOrderDetail>.RegisterRefId(e => e.StorageLocationId, ReferenceType.Normal);
        public double? StorageLocationId
        {
            get { return (double?)GetRefNullableId(StorageLocationIdProperty); }
            set { SetRefNullableId(StorageLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<StockOrderDetail>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        [Label("ERP仓库")]
        public static readonly Property<double?> ErpWarehouseIdProperty = P<StockOrderDetail>.Register(e => e.ErpWarehouseId);
        public double? ErpWarehouseId
        {
            get { return GetProperty(ErpWarehouseIdProperty); }
            set { SetProperty(ErpWarehouseIdProperty, value); }
        }

        [Label("ERP标识")]
        public static readonly Property<string> ErpKeyProperty = P<StockOrderDetail>.Register(e => e.ErpKey);
        public string ErpKey
        {
            get { return GetProperty(ErpKeyProperty); }
            set { SetProperty(ErpKeyProperty, value); }
        }

        /// <summary>
        /// Set per line, and kept separate from the label-level ManualReceived receive state.
        /// </summary>
        [Label("手工接收")]
        public static readonly Property<bool> IsManualRecProperty = P<StockOrderDetail>.Register(e => e.IsManualRec);
        public bool IsManualRec
        {
            get { return GetProperty(IsManualRecProperty); }
            set { SetProperty(IsManualRecProperty, value); }
        }
    }

    internal class StockOrderDetailConfig : EntityConfig<StockOrderDetail>
    {
        protected override void ConfigMeta()
        {
            // Every registered property is mapped to a column of STOCK_ORDER_DTL.
            Meta.MapTable("STOCK_ORDER_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
