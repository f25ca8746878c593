/*
 * Defines the stock-preparation order as a root entity. It holds the order's number and state, its
 * preparation, source, trigger and demand modes, and references to a transaction, a work order and
 * a resource. Factory, workshop and receiving warehouse are plain ids, and the order also owns its
 * detail lines. Each value is registered once in a static property field and read or written
 * through the framework's property helpers, so the instance properties hold no storage of their
 * own. StockOrderConfig maps the entity to the STOCK_ORDER table.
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
    /// 备料单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("备料单")]
    public class StockOrder : DataEntity
    {
        [Label("单号")]
        public static readonly Property<string> NoProperty = P<StockOrder>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// StockOrderService changes this state: from Created to Commited on submit, and to the
        /// shipped or received states when detail quantities are rolled up.
        /// </summary>
        [Label("状态")]
        public static readonly Property<StockState> StockStateProperty = P<StockOrder>.Register(e => e.StockState);
        public StockState StockState
        {
            get { return GetProperty(StockStateProperty); }
            set { SetProperty(StockStateProperty, value); }
        }

        /// <summary>
        /// This is nullable, so an order may carry no preparation type; the other mode fields are
        /// not nullable.
        /// </summary>
        [Label("备料方式")]
        public static readonly Property<PrepareItemType?> StockTypeProperty = P<StockOrder>.Register(e => e.StockType);
        public PrepareItemType? StockType
        {
            get { return GetProperty(StockTypeProperty); }
            set { SetProperty(StockTypeProperty, value); }
        }

        [Label("来源")]
        public static readonly Property<BillSource> BillSourceProperty = P<StockOrder>.Register(e => e.BillSource);
        public BillSource BillSource
        {
            get { return GetProperty(BillSourceProperty); }
            set { SetProperty(BillSourceProperty, value); }
        }

        [Label("触发方式")]
        public static readonly Property<TriggerMode> TriggerModeProperty = P<StockOrder>.Register(e => e.TriggerMode);
        public TriggerMode TriggerMode
        {
            get { return GetProperty(TriggerModeProperty); }
            set { SetProperty(TriggerModeProperty, value); }
        }

        [Label("需求类型")]
        public static readonly Property<DemandMode> DemandModeProperty = P<StockOrder>.Register(e => e.DemandMode);
        public DemandMode DemandMode
        {
            get { return GetProperty(DemandModeProperty); }
            set { SetProperty(DemandModeProperty, value); }
        }

        /// <summary>
        /// The transaction id is a non-nullable double, while the work order and resource ids below
        /// are nullable.
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<StockOrder>.RegisterRefId(e => e.TransactionId, ReferenceType.Normal);
        public double TransactionId
        {
            get { return (double)GetRefId(TransactionIdProperty); }
            set { SetRefId(TransactionIdProperty, value); }
        }
        /// <summary>
        /// Paired with TransactionIdProperty: the id holds the key, and this property gives the
        /// referenced Transaction entity.
        /// </summary>
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<StockOrder>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        public Transaction Transaction
        {
            get { return GetRefEntity(TransactionProperty); }
            set { SetRefEntity(TransactionProperty, value); }
        }

        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<StockOrder>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Normal);
        /// <summary>
        /// Nullable, so an order may exist without a work order; WoNo then has no value to read
        /// from.
        /// </summary>
        public double? WorkOrderId
        {
            get { return (double?)GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<StockOrder>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// A view property read from WorkOrder.No rather than stored here. GetStockOrderByIds
        /// requests view properties, so orders loaded there have it filled.
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WoNoProperty = P<StockOrder>.RegisterView(e => e.WoNo, p => p.WorkOrder.No);
        public string WoNo
        {
            get { return GetProperty(WoNoProperty); }
            set { SetProperty(WoNoProperty, value); }
        }

        [Label("资源")]
        public static readonly IRefIdProperty ResourceIdProperty = P<StockOrder>.RegisterRefId(e => e.ResourceId, ReferenceType.Normal);
        public double? ResourceId
        {
            get { return (double?)GetRefNullableId(ResourceIdProperty); }
            set { SetRefNullableId(ResourceIdProperty, value); }
        }
        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<StockOrder>.RegisterRef(e => e.Resource, ResourceIdProperty);
        public WipResource Resource
        {
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }

        /// <summary>
        /// Stored as a plain nullable id with no entity reference, unlike ResourceId. WorkShopId
        /// and ReceiveWarehouseId below work the same way.
        /// </summary>
        [Label("工厂")]
        public static readonly Property<double?> FactoryIdProperty = P<StockOrder>.Register(e => e.FactoryId);
        public double? FactoryId
        {
            get { return GetProperty(FactoryIdProperty); }
            set { SetProperty(FactoryIdProperty, value); }
        }

        [Label("车间")]
        public static readonly Property<double?> WorkShopIdProperty = P<StockOrder>.Register(e => e.WorkShopId);
        public double? WorkShopId
        {
            get { return GetProperty(WorkShopIdProperty); }
            set { SetProperty(WorkShopIdProperty, value); }
        }

        [Label("接收仓库")]
        public static readonly Property<double?> ReceiveWarehouseIdProperty = P<StockOrder>.Register(e => e.ReceiveWarehouseId);
        public double? ReceiveWarehouseId
        {
            get { return GetProperty(ReceiveWarehouseIdProperty); }
            set { SetProperty(ReceiveWarehouseIdProperty, value); }
        }

        /// <summary>
        /// 备料单明细
        /// </summary>
        public static readonly ListProperty<EntityList<StockOrderDetail>> StockOrderDetailListProperty = P<StockOrder>.RegisterList(e => e.StockOrderDetailList);
        /// <summary>
        /// The detail list is loaded lazily through GetLazyList and has no setter.
        /// UpdateStockOrderState takes its detail list as a separate argument instead of reading
        /// this one.
        /// </summary>
        public EntityList<StockOrderDetail> StockOrderDetailList
        {
            get { return this.GetLazyList(StockOrderDetailListProperty); }
        }
    }

    internal class StockOrderConfig : EntityConfig<StockOrder>
    {
        protected override void ConfigMeta()
        {
            // Every registered property is mapped to a column of STOCK_ORDER.
            Meta.MapTable("STOCK_ORDER").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
