using System;
using CYVIVO.Common;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Inventory.Transactions;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using CYVIVO.Workflow;
using CYVIVO.MetaModel;
using CYVIVO.Common.Configs;

namespace CYVIVO.PO.PurchaseOrders
{
    /// <summary>
    /// Root aggregate for a purchase order. Each EntityWithConfig attribute attaches a config type
    /// to this entity, so removing one detaches that config from every order.
    /// </summary>
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(PurchaseOrderNoConfig))]//采购订单编码
    [EntityWithConfig(typeof(PoCreateAsnConfig))]//采购订单生成ASN
    [EntityWithConfig(typeof(PoTransactionConfig))]
    [EntityWithConfig(typeof(POKittingConfig))]//采购订单齐套
    [EntityWithConfig(typeof(configs.ASNKittingConfig))]//asn齐套
    [EntityWithConfig(typeof(ShieldOtherItemConfig))]
    [EntityWithConfig(typeof(configs.AsnWhSelectConfig))]//仓库选择
    [ConditionQueryType(typeof(PurchaseOrderCriteria))]
    [Label("采购订单"), DisplayMember("No")]
    public class PurchaseOrder : DataEntity
    {
        /// <summary>
        /// Must be present and must not repeat across purchase orders. Both rules are declared
        /// here, so any import or sync path that sets No has to supply a unique value.
        /// </summary>
        [Required, NotDuplicate, Label("采购订单号")]
        public static readonly Property<string> NoProperty = P<PurchaseOrder>.Register(e => e.No);
        public string No
        {
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        [Label("审核时间")]
        public static readonly Property<DateTime?> AuditDateProperty = P<PurchaseOrder>.Register(e => e.AuditDate);
        public DateTime? AuditDate
        {
            get { return this.GetProperty(AuditDateProperty); }
            set { this.SetProperty(AuditDateProperty, value); }
        }

        /// <summary>
        /// Nullable, so null and 0 are different states. Code that sums or compares received
        /// quantity has to handle null explicitly rather than treat it as zero.
        /// </summary>
        [Label("已收数量(主)")]
        public static readonly Property<decimal?> ReceiveQtyProperty = P<PurchaseOrder>.Register(e => e.ReceiveQty);
        public decimal? ReceiveQty
        {
            get { return this.GetProperty(ReceiveQtyProperty); }
            set { this.SetProperty(ReceiveQtyProperty, value); }
        }

        /// <summary>
        /// Lazy list with no setter. Lines are loaded on first access and are changed by editing
        /// this list, never by replacing it.
        /// </summary>
        [Label("采购订单明细列表")]
        public static readonly ListProperty<EntityList<PurchaseOrderDetail>> PurchaseOrderDetailListProperty = P<PurchaseOrder>.RegisterList(e => e.PurchaseOrderDetailList);
        public EntityList<PurchaseOrderDetail> PurchaseOrderDetailList
        {
            get { return this.GetLazyList(PurchaseOrderDetailListProperty); }
        }

        [Label("数据来源类型")]
        public static readonly Property<SourceType> SourceTypeProperty = P<PurchaseOrder>.Register(e => e.SourceType);
        public SourceType SourceType
        {
            get { return this.GetProperty(SourceTypeProperty); }
            set { this.SetProperty(SourceTypeProperty, value); }
        }

        /// <summary>
        /// Ids in this entity are typed as double, and the property types must keep matching the
        /// RegisterRefId&lt;double&gt; calls.
        /// </summary>
        [Label("收货仓库")]
        public static readonly IRefIdProperty ReceivingWarehouseIdProperty = P<PurchaseOrder>.RegisterRefId<double>(e => e.ReceivingWarehouseId);
        public double? ReceivingWarehouseId
        {
            get { return (double?)this.GetRefNullableId(ReceivingWarehouseIdProperty); }
            set { this.SetRefNullableId(ReceivingWarehouseIdProperty, value); }
        }

        public static readonly RefEntityProperty<Warehouse> ReceivingWarehouseProperty = P<PurchaseOrder>.RegisterRef(e => e.ReceivingWarehouse, ReceivingWarehouseIdProperty);
        public Warehouse ReceivingWarehouse
        {
            get { return this.GetRefEntity(ReceivingWarehouseProperty); }
            set { this.SetRefEntity(ReceivingWarehouseProperty, value); }
        }

        [Label("订单状态")]
        public static readonly Property<State> StateProperty = P<PurchaseOrder>.Register(e => e.State);
        public State State
        {
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }

        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<PurchaseOrder>.RegisterRefId<double>(e => e.SupplierId);
        public double SupplierId
        {
            get { return (double)this.GetRefId(SupplierIdProperty); }
            set { this.SetRefId(SupplierIdProperty, value); }
        }

        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<PurchaseOrder>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        public Supplier Supplier
        {
            get { return this.GetRefEntity(SupplierProperty); }
            set { this.SetRefEntity(SupplierProperty, value); }
        }

        [Label("订单类型")]
        public static readonly Property<PoOrderType> OrderTypeProperty = P<PurchaseOrder>.Register(e => e.OrderType);
        public PoOrderType OrderType
        {
            get { return this.GetProperty(OrderTypeProperty); }
            set { this.SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// The auditor and the merchandiser are two separate Employee references. Each has its own
        /// view columns below, so code and name lookups must use the matching pair.
        /// </summary>
        [Label("采购员")]
        public static readonly IRefIdProperty AuditorIdProperty = P<PurchaseOrder>.RegisterRefId<double>(e => e.AuditorId);
        public double? AuditorId
        {
            get { return (double?)this.GetRefNullableId(AuditorIdProperty); }
            set { this.SetRefNullableId(AuditorIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> AuditorProperty = P<PurchaseOrder>.RegisterRef(e => e.Auditor, AuditorIdProperty);
        public Employee Auditor
        {
            get { return this.GetRefEntity(AuditorProperty); }
            set { this.SetRefEntity(AuditorProperty, value); }
        }

        [Label("采购员")]
        public static readonly IRefIdProperty MerchandiserIdProperty = P<PurchaseOrder>.RegisterRefId<double>(e => e.MerchandiserId);
        public double? MerchandiserId
        {
            get { return (double?)this.GetRefNullableId(MerchandiserIdProperty); }
            set { this.SetRefNullableId(MerchandiserIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> MerchandiserProperty = P<PurchaseOrder>.RegisterRef(e => e.Merchandiser, MerchandiserIdProperty);
        public Employee Merchandiser
        {
            get { return this.GetRefEntity(MerchandiserProperty); }
            set { this.SetRefEntity(MerchandiserProperty, value); }
        }

        /// <summary>
        /// Key of the record in the system the order came from. Read it together with SourceType.
        /// </summary>
        [Label("来源主键")]
        public static readonly Property<string> SourceKeyProperty = P<PurchaseOrder>.Register(e => e.SourceKey);
        public string SourceKey
        {
            get { return this.GetProperty(SourceKeyProperty); }
            set { this.SetProperty(SourceKeyProperty, value); }
        }

        [Label("门户同步时间")]
        public static readonly Property<DateTime?> PortalSyncTimeProperty = P<PurchaseOrder>.Register(e => e.PortalSyncTime);
        public DateTime? PortalSyncTime
        {
            get { return this.GetProperty(PortalSyncTimeProperty); }
            set { this.SetProperty(PortalSyncTimeProperty, value); }
        }

        [Label("ERP订单关闭状态")]
        public static readonly Property<FMRPCloseStatus> FMRPCloseStatusProperty = P<PurchaseOrder>.Register(e => e.FMRPCloseStatus);
        public FMRPCloseStatus FMRPCloseStatus
        {
            get { return this.GetProperty(FMRPCloseStatusProperty); }
            set { this.SetProperty(FMRPCloseStatusProperty, value); }
        }

        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<PurchaseOrder>.RegisterRefId<double>(e => e.TransactionId);
        public double? TransactionId
        {
            get { return (double?)this.GetRefId(TransactionIdProperty); }
            set { this.SetRefId(TransactionIdProperty, value); }
        }

        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<PurchaseOrder>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        public Transaction Transaction
        {
            get { return this.GetRefEntity(TransactionProperty); }
            set { this.SetRefEntity(TransactionProperty, value); }
        }

        /// <summary>
        /// Read-only view value taken from Auditor.Name through the reference. There is no setter,
        /// so to change it, change the referenced employee or AuditorId.
        /// </summary>
        [Label("审核人"), MaxLength(80)]
        public static readonly Property<string> AuditorNameProperty = P<PurchaseOrder>.RegisterView(e => e.AuditorName, p => p.Auditor.Name);
        public string AuditorName
        {
            get { return this.GetProperty(AuditorNameProperty); }
        }

        [Label("审核人编码")]
        public static readonly Property<string> AuditorCodeProperty = P<PurchaseOrder>.RegisterView(e => e.AuditorCode, p => p.Auditor.Code);
        public string AuditorCode
        {
            get { return this.GetProperty(AuditorCodeProperty); }
        }

        [Label("采购员编码")]
        public static readonly Property<string> MerchandiserCodeProperty = P<PurchaseOrder>.RegisterView(e => e.MerchandiserCode, p => p.Merchandiser.Code);
        public string MerchandiserCode
        {
            get { return this.GetProperty(MerchandiserCodeProperty); }
        }

        /// <summary>
        /// MaxLength(80) applies to the displayed supplier code. The stored value still comes from
        /// Supplier.Code, not from this entity.
        /// </summary>
        [Label("供应商编码"), MaxLength(80)]
        public static readonly Property<string> SupplierCodeProperty = P<PurchaseOrder>.RegisterView(e => e.SupplierCode, p => p.Supplier.Code);
        public string SupplierCode
        {
            get { return this.GetProperty(SupplierCodeProperty); }
        }

        [Label("供应商名称"), MaxLength(80)]
        public static readonly Property<string> SupplierNameProperty = P<PurchaseOrder>.RegisterView(e => e.SupplierName, p => p.Supplier.Name);
        public string SupplierName
        {
            get { return this.GetProperty(SupplierNameProperty); }
        }

        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<PurchaseOrder>.RegisterView(e => e.WarehouseCode, p => p.ReceivingWarehouse.Code);
        public string WarehouseCode
        {
            get { return this.GetProperty(WarehouseCodeProperty); }
        }

        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<PurchaseOrder>.RegisterView(e => e.WarehouseName, p => p.ReceivingWarehouse.Name);
        public string WarehouseName
        {
            get { return this.GetProperty(WarehouseNameProperty); }
        }

        /// <summary>
        /// The warehouse type is read through the receiving warehouse. Filtering orders by
        /// LibraryType depends on ReceivingWarehouseId being set.
        /// </summary>
        [Label("仓库类型")]
        public static readonly Property<LibraryType> LibraryTypeProperty = P<PurchaseOrder>.RegisterView(e => e.LibraryType, p => p.ReceivingWarehouse.LibraryType);
        public LibraryType LibraryType
        {
            get { return this.GetProperty(LibraryTypeProperty); }
        }
    }

    /// <summary>
    /// Entity metadata configuration for PurchaseOrder.
    /// </summary>
    internal class PurchaseOrderConfig : EntityConfig<PurchaseOrder>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity to table PO and maps every registered property. Renaming a
            // registered property changes the mapping this call produces.
            Meta.MapTable("PO").MapAllProperties();

            // Turns on the framework's phantom handling for this entity. Queries and deletes on
            // orders then follow that behaviour.
            Meta.EnablePhantoms();
        }
    }
}
