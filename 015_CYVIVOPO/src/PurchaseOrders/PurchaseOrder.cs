/*
 * Holds the header data of a purchase order as a root entity whose values live in framework
 * property slots, not fields: each accessor passes a registered Property object to GetProperty or
 * SetProperty. References to a supplier, a receiving warehouse, two employees and a transaction
 * kind are each kept as an Id property paired with an entity property registered against that Id.
 * Read-only view properties are registered with a path through one of those references, such as
 * Supplier.Name, and have only getters. The order's lines are reached through a detail list. The
 * class attributes attach several config types and a criteria type for condition queries.
 */
using System;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Core;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.PO.PurchaseOrders.configs;

namespace CYVIVO.PO.PurchaseOrders
{
    [Serializable, RootEntity, EntityWithConfig(typeof(PurchaseOrderNoConfig)), EntityWithConfig(typeof(PoCreateAsnConfig)), EntityWithConfig(typeof(PoTransactionConfig)), EntityWithConfig(typeof(ASNKittingConfig))]
    [EntityWithConfig(typeof(ShieldOtherItemConfig)), EntityWithConfig(typeof(AsnWhSelectConfig))]
    [ConditionQueryType(typeof(PurchaseOrderCriteria))]
    [Label("采购订单"), DisplayMember("No")]
	public partial class PurchaseOrder : DataEntity
    {
        #region Properties

        /// <summary>
        /// 采购订单号
        /// </summary>
        public string No
        {
            // The order number is also the DisplayMember named in the class attributes, so this
            // value stands for the whole order wherever the entity is shown by its display member.
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 审核时间
        /// </summary>
        [Label("审核时间")]
        public static readonly Property<DateTime?> AuditDateProperty = P<PurchaseOrder>.Register(e => e.AuditDate);
        /// <summary>
        /// 审核时间
        /// </summary>
        public DateTime? AuditDate
        {
            // Nullable, so null stands for no recorded audit time; the accessor only stores and
            // returns the value and applies no rule tied to State.
            get { return GetProperty(AuditDateProperty); }
            set { SetProperty(AuditDateProperty, value); }
        }

        /// <summary>
        /// 开启齐套校验
        /// </summary>
        [Label("开启齐套校验")]
        public static readonly Property<bool?> KittingOnProperty = P<PurchaseOrder>.Register(e => e.KittingOn);
        /// <summary>
        /// 开启齐套校验
        /// </summary>
        public bool? KittingOn
        {
            // A nullable bool has three states (true, false, null), so callers must decide how
            // null counts; comparing KittingOn == true treats null as off, while reading .Value
            // throws on null.
            get { return GetProperty(KittingOnProperty); }
            set { SetProperty(KittingOnProperty, value); }
        }

        /// <summary>
        /// 已收数量(主)
        /// </summary>
        public decimal? ReceiveQty
        {
            // Decimal? lets the received quantity be absent rather than zero, so sums must handle
            // null explicitly, for example ReceiveQty ?? 0 turns a null into 0 before adding.
            get { return GetProperty(ReceiveQtyProperty); }
            set { SetProperty(ReceiveQtyProperty, value); }
        }

        /// <summary>
        /// 采购订单明细列表
        /// </summary>
        public EntityList<PurchaseOrderDetail> PurchaseOrderDetailList
        {
            // Only a getter exists and the list comes from GetLazyList, so callers add or remove
            // detail rows on the returned list rather than assigning a new one.
            get { return GetLazyList(PurchaseOrderDetailListProperty); }
        }

        /// <summary>
        /// 数据来源类型
        /// </summary>
        [Label("数据来源类型")]
        public static readonly Property<SourceType> SourceTypeProperty = P<PurchaseOrder>.Register(e => e.SourceType);
        /// <summary>
        /// 数据来源类型
        /// </summary>
        public SourceType SourceType
        {
            // SourceType is a non-nullable enum, so reading it never yields null, unlike
            // EquipPOType further down.
            get { return GetProperty(SourceTypeProperty); }
            set { SetProperty(SourceTypeProperty, value); }
        }

        /// <summary>
        /// 收货仓库Id
        /// </summary>
        public double? ReceivingWarehouseId
        {
            // The stored Id is cast to double?, so an order with no receiving warehouse reads back
            // as null rather than as a number.
            get { return (double?)GetRefNullableId(ReceivingWarehouseIdProperty); }
            set { SetRefNullableId(ReceivingWarehouseIdProperty, value); }
        }
        /// <summary>
        /// 收货仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> ReceivingWarehouseProperty = P<PurchaseOrder>.RegisterRef(e => e.ReceivingWarehouse, ReceivingWarehouseIdProperty);
        /// <summary>
        /// 收货仓库
        /// </summary>
        public Warehouse ReceivingWarehouse
        {
            // ReceivingWarehouseProperty is registered against ReceivingWarehouseIdProperty, so
            // this entity and ReceivingWarehouseId describe one reference; WarehouseCode and
            // WarehouseName are view paths through it.
            get { return GetRefEntity(ReceivingWarehouseProperty); }
            set { SetRefEntity(ReceivingWarehouseProperty, value); }
        }

        /// <summary>
        /// 订单状态
        /// </summary>
        [Label("订单状态")]
        public static readonly Property<State> StateProperty = P<PurchaseOrder>.Register(e => e.State);
        /// <summary>
        /// 订单状态
        /// </summary>
        public State State
        {
            // The accessor applies no transition rules, so any State value can be assigned
            // directly here.
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 供应商Id
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<PurchaseOrder>.RegisterRefId(e => e.SupplierId, ReferenceType.Normal);
        /// <summary>
        /// 供应商Id
        /// </summary>
        public double SupplierId
        {
            // Unlike the other references, SupplierId is a plain double read through GetRefId, so
            // the property offers no null state for an order without a supplier.
            get { return (double)GetRefId(SupplierIdProperty); }
            set { SetRefId(SupplierIdProperty, value); }
        }
        /// <summary>
        /// 供应商
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<PurchaseOrder>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        /// <summary>
        /// 供应商
        /// </summary>
        public Supplier Supplier
        {
            // SupplierProperty is registered against SupplierIdProperty, pairing this entity with
            // SupplierId; SupplierName is a view over the path Supplier.Name.
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }

        /// <summary>
        /// 订单类型
        /// </summary>
        [Label("订单类型")]
        public static readonly Property<PoOrderType> OrderTypeProperty = P<PurchaseOrder>.Register(e => e.OrderType);
        /// <summary>
        /// 订单类型
        /// </summary>
        public PoOrderType OrderType
        {
            // OrderType is a non-nullable PoOrderType, so every order reads back with some order
            // type, while EquipPOType may be null.
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// 采购员Id
        /// </summary>
        public double? AuditorId
        {
            // Uses the same nullable Id pattern as ReceivingWarehouseId: the value from
            // GetRefNullableId is cast to double?, so no auditor reads as null.
            get { return (double?)GetRefNullableId(AuditorIdProperty); }
            set { SetRefNullableId(AuditorIdProperty, value); }
        }
        /// <summary>
        /// 采购员
        /// </summary>
        public static readonly RefEntityProperty<Employee> AuditorProperty = P<PurchaseOrder>.RegisterRef(e => e.Auditor, AuditorIdProperty);
        /// <summary>
        /// 采购员
        /// </summary>
        public Employee Auditor
        {
            // Auditor is registered against AuditorIdProperty, and AuditorCode further down is a
            // view over the path Auditor.Code.
            get { return GetRefEntity(AuditorProperty); }
            set { SetRefEntity(AuditorProperty, value); }
        }

        /// <summary>
        /// 采购员Id
        /// </summary>
        [Label("采购员")]
        public static readonly IRefIdProperty MerchandiserIdProperty = P<PurchaseOrder>.RegisterRefId(e => e.MerchandiserId, ReferenceType.Normal);
        /// <summary>
        /// 采购员Id
        /// </summary>
        public double? MerchandiserId
        {
            // MerchandiserIdProperty is registered through RegisterRefId with
            // ReferenceType.Normal, the same call used for SupplierIdProperty, yet this accessor
            // reads it through GetRefNullableId, so the Id may be null.
            get { return (double?)GetRefNullableId(MerchandiserIdProperty); }
            set { SetRefNullableId(MerchandiserIdProperty, value); }
        }
        /// <summary>
        /// 采购员
        /// </summary>
        public static readonly RefEntityProperty<Employee> MerchandiserProperty = P<PurchaseOrder>.RegisterRef(e => e.Merchandiser, MerchandiserIdProperty);
        /// <summary>
        /// 采购员
        /// </summary>
        public Employee Merchandiser
        {
            // Merchandiser and Auditor are both Employee references held through separate Id
            // properties, so one order can name two different employees.
            get { return GetRefEntity(MerchandiserProperty); }
            set { SetRefEntity(MerchandiserProperty, value); }
        }

        /// <summary>
        /// 来源主键
        /// </summary>
        public string SourceKey
        {
            // SourceKey is a plain stored string; the accessor does not check it against
            // SourceType.
            get { return GetProperty(SourceKeyProperty); }
            set { SetProperty(SourceKeyProperty, value); }
        }

        /// <summary>
        /// 门户同步时间
        /// </summary>
        [Label("门户同步时间")]
        public static readonly Property<DateTime?> PortalSyncTimeProperty = P<PurchaseOrder>.Register(e => e.PortalSyncTime);
        /// <summary>
        /// 门户同步时间
        /// </summary>
        public DateTime? PortalSyncTime
        {
            // Null means no portal sync time has been recorded; the value is stored as given.
            get { return GetProperty(PortalSyncTimeProperty); }
            set { SetProperty(PortalSyncTimeProperty, value); }
        }

        /// <summary>
        /// ERP订单关闭状态
        /// </summary>
        [Label("ERP订单关闭状态")]
        public static readonly Property<FMRPCloseStatus> FMRPCloseStatusProperty = P<PurchaseOrder>.Register(e => e.FMRPCloseStatus);
        /// <summary>
        /// ERP订单关闭状态
        /// </summary>
        public FMRPCloseStatus FMRPCloseStatus
        {
            // FMRPCloseStatus is stored apart from State, and neither accessor updates the other,
            // so the two statuses can hold different values.
            get { return GetProperty(FMRPCloseStatusProperty); }
            set { SetProperty(FMRPCloseStatusProperty, value); }
        }

        /// <summary>
        /// 单据小类Id
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<PurchaseOrder>.RegisterRefId(e => e.TransactionId, ReferenceType.Normal);
        /// <summary>
        /// 单据小类Id
        /// </summary>
        public double? TransactionId
        {
            // TransactionProperty is registered against TransactionIdProperty, so this Id and the
            // Transaction entity describe one reference; TransactionCode and TransactionName are
            // view paths through it.
            get { return (double?)GetRefId(TransactionIdProperty); }
            set { SetRefId(TransactionIdProperty, value); }
        }
        /// <summary>
        /// 单据小类
        /// </summary>
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<PurchaseOrder>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        /// <summary>
        /// 单据小类
        /// </summary>
        public Transaction Transaction
        {
            get { return GetRefEntity(TransactionProperty); }
            set { SetRefEntity(TransactionProperty, value); }
        }

        /// <summary>
        /// 设备采购类型
        /// </summary>
        [Label("设备采购类型")]
        public static readonly Property<EquipPOType?> EquipPOTypeProperty = P<PurchaseOrder>.Register(e => e.EquipPOType);
        /// <summary>
        /// 设备采购类型
        /// </summary>
        public EquipPOType? EquipPOType
        {
            // A nullable enum, so null means the order carries no equipment purchase type.
            get { return GetProperty(EquipPOTypeProperty); }
            set { SetProperty(EquipPOTypeProperty, value); }
        }

        /// <summary>
        /// OA单据号
        /// </summary>
        [Label("OA单据号")]
        public static readonly Property<string> OaBillNoProperty = P<PurchaseOrder>.Register(e => e.OaBillNo);
        /// <summary>
        /// OA单据号
        /// </summary>
        public string OaBillNo
        {
            // The OA fields are plain strings with no length limit in their registrations, unlike
            // SupplierName, which carries MaxLength(80).
            get { return GetProperty(OaBillNoProperty); }
            set { SetProperty(OaBillNoProperty, value); }
        }

        /// <summary>
        /// OA单据管理部门
        /// </summary>
        [Label("OA单据管理部门")]
        public static readonly Property<string> OaManageDepartmentProperty = P<PurchaseOrder>.Register(e => e.OaManageDepartment);
        /// <summary>
        /// OA单据管理部门
        /// </summary>
        public string OaManageDepartment
        {
            // Stored as given, with no link to the department values of any referenced entity.
            get { return GetProperty(OaManageDepartmentProperty); }
            set { SetProperty(OaManageDepartmentProperty, value); }
        }

        /// <summary>
        /// OA单据需求部门
        /// </summary>
        [Label("OA单据需求部门")]
        public static readonly Property<string> OaUseDepartmentProperty = P<PurchaseOrder>.Register(e => e.OaUseDepartment);
        /// <summary>
        /// OA单据需求部门
        /// </summary>
        public string OaUseDepartment
        {
            get { return GetProperty(OaUseDepartmentProperty); }
            set { SetProperty(OaUseDepartmentProperty, value); }
        }

        /// <summary>
        /// OA单据申请人
        /// </summary>
        [Label("OA单据申请人")]
        public static readonly Property<string> OaApplyByProperty = P<PurchaseOrder>.Register(e => e.OaApplyBy);
        /// <summary>
        /// OA单据申请人
        /// </summary>
        public string OaApplyBy
        {
            // Holds the applicant as free text rather than as an Employee reference like Auditor
            // or Merchandiser.
            get { return GetProperty(OaApplyByProperty); }
            set { SetProperty(OaApplyByProperty, value); }
        }

        /// <summary>
        /// 审核人
        /// </summary>
        public string AuditorName
        {
            // Only a getter exists, so AuditorName can be read but not assigned through this
            // class.
            get { return GetProperty(AuditorNameProperty); }
        }

        /// <summary>
        /// 审核人编码
        /// </summary>
        [Label("审核人编码")]
        public static readonly Property<string> AuditorCodeProperty = P<PurchaseOrder>.RegisterView(e => e.AuditorCode, p => p.Auditor.Code);
        /// <summary>
        /// 审核人编码
        /// </summary>
        public string AuditorCode
        {
            // The registration maps AuditorCode to the path Auditor.Code, so it follows the
            // Auditor reference; with no setter, changing it means changing Auditor or AuditorId.
            get { return GetProperty(AuditorCodeProperty); }
        }

        /// <summary>
        /// 采购员编码
        /// </summary>
        [Label("采购员编码")]
        public static readonly Property<string> MerchandiserCodeProperty = P<PurchaseOrder>.RegisterView(e => e.MerchandiserCode, p => p.Merchandiser.Code);
        /// <summary>
        /// 采购员编码
        /// </summary>
        public string MerchandiserCode
        {
            // A view over Merchandiser.Code; with no merchandiser set, the path has no employee to
            // read a code from.
            get { return GetProperty(MerchandiserCodeProperty); }
        }

        /// <summary>
        /// 供应商编码
        /// </summary>
        public string SupplierCode
        {
            // SupplierCode has only a getter, so it is read-only through this class.
            get { return GetProperty(SupplierCodeProperty); }
        }

        /// <summary>
        /// 供应商名称
        /// </summary>
        [Label("供应商名称"), MaxLength(80)]
        public static readonly Property<string> SupplierNameProperty = P<PurchaseOrder>.RegisterView(e => e.SupplierName, p => p.Supplier.Name);
        /// <summary>
        /// 供应商名称
        /// </summary>
        public string SupplierName
        {
            // A view over Supplier.Name, and the only property here whose registration declares a
            // maximum length, 80.
            get { return GetProperty(SupplierNameProperty); }
        }

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<PurchaseOrder>.RegisterView(e => e.WarehouseCode, p => p.ReceivingWarehouse.Code);
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode
        {
            // A view over ReceivingWarehouse.Code, so it follows whichever warehouse
            // ReceivingWarehouseId points at.
            get { return GetProperty(WarehouseCodeProperty); }
        }

        /// <summary>
        /// 仓库名称
        /// </summary>
        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<PurchaseOrder>.RegisterView(e => e.WarehouseName, p => p.ReceivingWarehouse.Name);
        /// <summary>
        /// 仓库名称
        /// </summary>
        public string WarehouseName
        {
            // A view over ReceivingWarehouse.Name, read-only like WarehouseCode.
            get { return GetProperty(WarehouseNameProperty); }
        }

        /// <summary>
        /// 仓库类型
        /// </summary>
        public LibraryType LibraryType
        {
            // LibraryType has only a getter, so it cannot be assigned through this class.
            get { return GetProperty(LibraryTypeProperty); }
        }

        /// <summary>
        /// 单据小类编码
        /// </summary>
        [Label("单据小类编码")]
        public static readonly Property<string> TransactionCodeProperty = P<PurchaseOrder>.RegisterView(e => e.TransactionCode, p => p.Transaction.Code);
        /// <summary>
        /// 单据小类编码
        /// </summary>
        public string TransactionCode
        {
            // A view over Transaction.Code; it follows the TransactionId reference and has no
            // setter.
            get { return GetProperty(TransactionCodeProperty); }
        }

        /// <summary>
        /// 单据小类名称
        /// </summary>
        [Label("单据小类名称")]
        public static readonly Property<string> TransactionNameProperty = P<PurchaseOrder>.RegisterView(e => e.TransactionName, p => p.Transaction.Name);
        /// <summary>
        /// 单据小类名称
        /// </summary>
        public string TransactionName
        {
            // A view over Transaction.Name, read-only like TransactionCode and the other view
            // properties above.
            get { return GetProperty(TransactionNameProperty); }
        }
        #endregion
    }
}
