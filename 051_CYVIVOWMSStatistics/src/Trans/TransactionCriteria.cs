/*
 * Holds the filter values for a transaction detail report query and turns them into results by
 * handing the whole object to a `StatisticsController`. Each filter is a static property
 * descriptor registered through `P<TransactionCriteria>`, plus an instance property whose getter
 * and setter go through base-class `Get`/`Set` methods, so values live in the base's property
 * store rather than in fields. Reference filters come in pairs: an id descriptor from
 * `RegisterRefId<double>`, and an entity descriptor from `RegisterRef` that is given that id
 * descriptor. The constructor presets only the date range. `Fetch` resolves the controller and
 * returns whatever list it builds from these values.
 */
namespace CYVIVO.WMS.Statistics.Trans
{
    using CYVIVO;
    using CYVIVO.Core.Enums;
    using CYVIVO.Domain;
    using CYVIVO.Inventory.Transactions;
    using CYVIVO.ManagedProperty;
    using CYVIVO.ObjectModel;
    using System;

    /// <summary>
    /// 交易明细报表查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("交易明细报表查询")]
    public class TransactionCriteria : Criteria
    {

        /// <summary>
        /// Gives a new criteria object a default transaction date range of the latest 30 days;
        /// every other filter is left at whatever the base store returns for an unset property.
        /// </summary>
        public TransactionCriteria()
        {
            // The default goes through the `TransactionDate` setter, so it sits in the property
            // store like any other value; assigning a new `DateRange` later replaces this default
            // entirely.
            this.TransactionDate = new CYVIVO.ObjectModel.DateRange()
            {
                DateRangeType = CYVIVO.ObjectModel.DateRangeType.Latest30Day
            };
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<TransactionCriteria>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.Association);
        /// <summary>
        /// The entity descriptor is registered with `WarehouseIdProperty` as its id. Static field
        /// initializers run in textual order, so the id descriptor must stay declared above this
        /// line; otherwise null would be passed here.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty = P<TransactionCriteria>.RegisterRef<CYVIVO.Warehouses.Warehouse>(e => e.Warehouse, WarehouseIdProperty);

        /// <summary>
        /// Exposed as `double?` even though the id was registered with
        /// `RegisterRefId&lt;double&gt;`. The getter casts the base result to `double?`, and the
        /// setter accepts null.
        /// </summary>
        public double? WarehouseId {
            get {
                return (double?)base.GetRefNullableId(WarehouseIdProperty);
            }
            set {
                base.SetRefNullableId(WarehouseIdProperty, value);
            }
        }

        /// <summary>
        /// Reads and writes through `WarehouseProperty`, which was registered against
        /// `WarehouseIdProperty`, so this entity accessor and `WarehouseId` describe the same
        /// warehouse reference.
        /// </summary>
        public CYVIVO.Warehouses.Warehouse Warehouse {
            get {
                return base.GetRefEntity<CYVIVO.Warehouses.Warehouse>(WarehouseProperty);
            }
            set {
                base.SetRefEntity(WarehouseProperty, value);
            }
        }

        /// <summary>
        /// 库位
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty LocationIdProperty = P<TransactionCriteria>.RegisterRefId<double>(e => e.LocationId, ReferenceType.Association);
        /// <summary>
        /// Same id-then-entity pairing as the warehouse filter, here for a storage location;
        /// `LocationIdProperty` must remain declared above this line.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Warehouses.StorageLocation> LocationProperty = P<TransactionCriteria>.RegisterRef<CYVIVO.Warehouses.StorageLocation>(e => e.Location, LocationIdProperty);

        /// <summary>
        /// Nullable location id, cast from the base getter's result in the same way as
        /// `WarehouseId`.
        /// </summary>
        public double? LocationId {
            get {
                return (double?)base.GetRefNullableId(LocationIdProperty);
            }
            set {
                base.SetRefNullableId(LocationIdProperty, value);
            }
        }

        /// <summary>
        /// Entity view of the location reference, backed by `LocationProperty` and therefore tied
        /// to `LocationIdProperty`.
        /// </summary>
        public CYVIVO.Warehouses.StorageLocation Location {
            get {
                return base.GetRefEntity<CYVIVO.Warehouses.StorageLocation>(LocationProperty);
            }
            set {
                base.SetRefEntity(LocationProperty, value);
            }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<TransactionCriteria>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Association);
        /// <summary>
        /// Item entity descriptor bound to `ItemIdProperty`, following the same declaration-order
        /// rule as the other reference pairs.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<TransactionCriteria>.RegisterRef<CYVIVO.Items.Item>(e => e.Item, ItemIdProperty);

        /// <summary>
        /// Nullable item id; null represents an unset item reference.
        /// </summary>
        public double? ItemId {
            get {
                return (double?)base.GetRefNullableId(ItemIdProperty);
            }
            set {
                base.SetRefNullableId(ItemIdProperty, value);
            }
        }

        /// <summary>
        /// Entity view of the same item reference that `ItemId` reads and writes.
        /// </summary>
        public CYVIVO.Items.Item Item {
            get {
                return base.GetRefEntity<CYVIVO.Items.Item>(ItemProperty);
            }
            set {
                base.SetRefEntity(ItemProperty, value);
            }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<TransactionCriteria>.Register<string>(e => e.ItemName);

        /// <summary>
        /// A free-text item name stored independently of the `Item` reference, so both the name and
        /// the reference can be set at the same time.
        /// </summary>
        public string ItemName {
            get {
                return base.GetProperty<string>(ItemNameProperty);
            }
            set {
                base.SetProperty(ItemNameProperty, value);
            }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<TransactionCriteria>.Register<string>(e => e.SpecificationModel);

        /// <summary>
        /// Specification/model text, stored as a plain string property.
        /// </summary>
        public string SpecificationModel {
            get {
                return base.GetProperty<string>(SpecificationModelProperty);
            }
            set {
                base.SetProperty(SpecificationModelProperty, value);
            }
        }

        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotProperty = P<TransactionCriteria>.Register<string>(e => e.Lot);

        /// <summary>
        /// Lot is kept as a plain string, not as a reference to a lot entity.
        /// </summary>
        public string Lot {
            get {
                return base.GetProperty<string>(LotProperty);
            }
            set {
                base.SetProperty(LotProperty, value);
            }
        }

        /// <summary>
        /// 货主
        /// </summary>
        [Label("货主")]
        public static readonly Property<string> StorerCodeProperty = P<TransactionCriteria>.Register<string>(e => e.StorerCode);

        /// <summary>
        /// The owner is held as a string code, unlike the warehouse and supplier filters, which
        /// carry id/entity reference pairs.
        /// </summary>
        public string StorerCode {
            get {
                return base.GetProperty<string>(StorerCodeProperty);
            }
            set {
                base.SetProperty(StorerCodeProperty, value);
            }
        }

        /// <summary>
        /// 单据大类
        /// </summary>
        [Label("单据大类")]
        public static readonly Property<OrderType?> OrderTypeProperty = P<TransactionCriteria>.Register<OrderType?>(e => e.OrderType);

        /// <summary>
        /// Nullable enum, so an unset document category stays null rather than taking the enum's
        /// default member.
        /// </summary>
        public OrderType? OrderType {
            get {
                return base.GetProperty<OrderType?>(OrderTypeProperty);
            }
            set {
                base.SetProperty(OrderTypeProperty, value);
            }
        }

        /// <summary>
        /// 单据小类
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<TransactionCriteria>.RegisterRefId<double>(e => e.TransactionId, ReferenceType.Association);
        /// <summary>
        /// The "document subtype" filter is typed as a reference to a `Transaction` entity, not as
        /// an enum, and is bound to `TransactionIdProperty` declared just above.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Inventory.Transactions.Transaction> TransactionProperty = P<TransactionCriteria>.RegisterRef<CYVIVO.Inventory.Transactions.Transaction>(e => e.Transaction, TransactionIdProperty);

        /// <summary>
        /// Nullable id of the selected `Transaction` entity, cast from the base getter.
        /// </summary>
        public double? TransactionId {
            get {
                return (double?)base.GetRefNullableId(TransactionIdProperty);
            }
            set {
                base.SetRefNullableId(TransactionIdProperty, value);
            }
        }

        /// <summary>
        /// Entity view of the same reference that `TransactionId` holds.
        /// </summary>
        public CYVIVO.Inventory.Transactions.Transaction Transaction {
            get {
                return base.GetRefEntity<CYVIVO.Inventory.Transactions.Transaction>(TransactionProperty);
            }
            set {
                base.SetRefEntity(TransactionProperty, value);
            }
        }

        /// <summary>
        /// 交易类型
        /// </summary>
        [Label("交易类型")]
        public static readonly Property<TransactionType?> TransactionTypeProperty = P<TransactionCriteria>.Register<TransactionType?>(e => e.TransactionType);

        /// <summary>
        /// Nullable transaction-type enum; null is distinct from every member of `TransactionType`.
        /// </summary>
        public TransactionType? TransactionType {
            get {
                return base.GetProperty<TransactionType?>(TransactionTypeProperty);
            }
            set {
                base.SetProperty(TransactionTypeProperty, value);
            }
        }

        /// <summary>
        /// 单据号
        /// </summary>
        [Label("单据号")]
        public static readonly Property<string> BillNoProperty = P<TransactionCriteria>.Register<string>(e => e.BillNo);

        /// <summary>
        /// Document number as a plain string.
        /// </summary>
        public string BillNo {
            get {
                return base.GetProperty<string>(BillNoProperty);
            }
            set {
                base.SetProperty(BillNoProperty, value);
            }
        }

        /// <summary>
        /// 项目号
        /// </summary>
        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<TransactionCriteria>.Register<string>(e => e.ProjectNo);

        /// <summary>
        /// Project number as a plain string.
        /// </summary>
        public string ProjectNo {
            get {
                return base.GetProperty<string>(ProjectNoProperty);
            }
            set {
                base.SetProperty(ProjectNoProperty, value);
            }
        }

        /// <summary>
        /// 任务号
        /// </summary>
        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<TransactionCriteria>.Register<string>(e => e.TaskNo);

        /// <summary>
        /// Task number as a plain string.
        /// </summary>
        public string TaskNo {
            get {
                return base.GetProperty<string>(TaskNoProperty);
            }
            set {
                base.SetProperty(TaskNoProperty, value);
            }
        }

        /// <summary>
        /// 操作人
        /// </summary>
        [Label("操作人")]
        public static readonly IRefIdProperty CreateByIdProperty = P<TransactionCriteria>.RegisterRefId<double>(e => e.CreateById, ReferenceType.Association);
        /// <summary>
        /// The operator filter is a reference to an `Employee`, stored under the `CreateBy` name
        /// and bound to `CreateByIdProperty`.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> CreateByProperty = P<TransactionCriteria>.RegisterRef<CYVIVO.Resources.Employees.Employee>(e => e.CreateBy, CreateByIdProperty);

        /// <summary>
        /// Nullable employee id for the operator reference.
        /// </summary>
        public double? CreateById {
            get {
                return (double?)base.GetRefNullableId(CreateByIdProperty);
            }
            set {
                base.SetRefNullableId(CreateByIdProperty, value);
            }
        }

        /// <summary>
        /// Entity view of the operator reference shared with `CreateById`.
        /// </summary>
        public CYVIVO.Resources.Employees.Employee CreateBy {
            get {
                return base.GetRefEntity<CYVIVO.Resources.Employees.Employee>(CreateByProperty);
            }
            set {
                base.SetRefEntity(CreateByProperty, value);
            }
        }

        /// <summary>
        /// 交易日期
        /// </summary>
        [Label("交易日期")]
        public static readonly Property<CYVIVO.ObjectModel.DateRange> TransactionDateProperty = P<TransactionCriteria>.Register<CYVIVO.ObjectModel.DateRange>(e => e.TransactionDate);

        /// <summary>
        /// Holds a `DateRange` object rather than two separate dates; the constructor sets its
        /// `DateRangeType` to `Latest30Day`.
        /// </summary>
        public CYVIVO.ObjectModel.DateRange TransactionDate {
            get {
                return base.GetProperty<CYVIVO.ObjectModel.DateRange>(TransactionDateProperty);
            }
            set {
                base.SetProperty(TransactionDateProperty, value);
            }
        }

        /// <summary>
        /// 供应商
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<TransactionCriteria>.RegisterRefId<double>(e => e.SupplierId, ReferenceType.Association);
        /// <summary>
        /// Supplier entity descriptor bound to `SupplierIdProperty`, declared directly above as the
        /// ordering of static initializers requires.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.CSM.Suppliers.Supplier> SupplierProperty = P<TransactionCriteria>.RegisterRef<CYVIVO.CSM.Suppliers.Supplier>(e => e.Supplier, SupplierIdProperty);

        /// <summary>
        /// Nullable supplier id, cast from the base getter like the other reference ids.
        /// </summary>
        public double? SupplierId {
            get {
                return (double?)base.GetRefNullableId(SupplierIdProperty);
            }
            set {
                base.SetRefNullableId(SupplierIdProperty, value);
            }
        }

        /// <summary>
        /// Entity view of the supplier reference that `SupplierId` reads and writes.
        /// </summary>
        public CYVIVO.CSM.Suppliers.Supplier Supplier {
            get {
                return base.GetRefEntity<CYVIVO.CSM.Suppliers.Supplier>(SupplierProperty);
            }
            set {
                base.SetRefEntity(SupplierProperty, value);
            }
        }


        /// <summary>
        /// Overrides the base query hook. Here the criteria builds no query itself; the result
        /// comes entirely from the controller.
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved from `AppRuntime.Service` on every call, not cached on
            // this serializable object.
            var statisticsController = AppRuntime.Service.Resolve<StatisticsController>();
            // Passes the whole criteria object so the controller can read every filter set above.
            // Its list is returned unchanged.
            return statisticsController.GetTransactionDetails(this);
        }
    }
}
