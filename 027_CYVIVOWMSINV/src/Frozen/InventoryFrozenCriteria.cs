/*
 * Describes the filter conditions for a query on inventory freeze records and hands itself to a
 * controller that runs the query. Each filter is a managed property registered statically through
 * P<InventoryFrozenCriteria>, and its accessors go through GetProperty/SetProperty or the
 * reference helpers instead of backing fields. Reference filters come in pairs: a nullable double
 * id property, and an entity property registered against that id so both address the same
 * reference. The constructor presets only the transaction date range, and Fetch passes the whole
 * criteria object on.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.INV.Frozen
{
    /// <summary>
    /// 库存冻结查询实体
    /// </summary>
    [Serializable, QueryEntity]
    [Label("库存冻结查询实体")]
    public class InventoryFrozenCriteria : Criteria
    {
        /// <summary>
        /// Only TransDate gets a starting value here; every other filter, CreateDate included, is
        /// left unset, so a fresh criteria object already limits transaction time to the current
        /// month.
        /// </summary>
        public InventoryFrozenCriteria()
        {
            // DateAndMinute sets how finely the range values are kept, and CurrentMonth selects
            // the preset span; a caller who assigns TransDate later replaces this whole object
            // rather than adjusting it.
            this.TransDate = new DateRange
            {
                DateTimePart = DateTimePart.DateAndMinute,
                DateRangeType = DateRangeType.CurrentMonth
            };
        }
        #region 属性
        #region No Property
        public string No
        {
            get { return GetProperty<string>(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        [Label("单号")]
        public static readonly Property<string> NoProperty = P<InventoryFrozenCriteria>.Register<string>(e => e.No);
        #endregion

        #region OrderType
        /// <summary>
        /// Nullable, so the criteria can carry no operation type at all; the enum type is taken
        /// from Core.Enums, not from this namespace.
        /// </summary>
        public Core.Enums.OrderType? OrderType
        {
            get { return GetProperty<Core.Enums.OrderType?>(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }
        [Label("操作类型")]
        public static readonly Property<Core.Enums.OrderType?> OrderTypeProperty = P<InventoryFrozenCriteria>.Register<Core.Enums.OrderType?>(e => e.OrderType);
        #endregion

        #region ItemId,Item Property
        public double? ItemId
        {
            // The id lives in the reference-id slot registered with ItemIdProperty and is cast to
            // double?, so an unchosen item reads as null rather than zero.
            get { return (double?)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<InventoryFrozenCriteria>.RegisterRefId<double>(e => e.ItemId, ReferenceType.BusinessData);

        public Items.Item Item
        {
            get { return GetRefEntity<Items.Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 物料参照属性
        /// </summary>
        public static readonly RefEntityProperty<Items.Item> ItemProperty = P<InventoryFrozenCriteria>.RegisterRef<Items.Item>(e => e.Item, ItemIdProperty);
        #endregion

        #region LotCode
        public string LotCode
        {
            get { return GetProperty<string>(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }
        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<InventoryFrozenCriteria>.Register<string>(e => e.LotCode);
        #endregion

        #region CreateDate
        /// <summary>
        /// 创建时间范围
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty<DateRange>(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<InventoryFrozenCriteria>.Register<DateRange>(e => e.CreateDate);
        #endregion

        #region CreateById,CreateBy Property
        /// <summary>
        /// 创建人标识
        /// </summary>
        public double? CreateById
        {
            // Same pattern as ItemId: the creator is kept as a nullable double id, with CreateBy
            // below registered against CreateByIdProperty.
            get { return (double?)GetRefId(CreateByIdProperty); }
            set { SetRefId(CreateByIdProperty, value); }
        }
        [Label("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty = P<InventoryFrozenCriteria>.RegisterRefId<double>(e => e.CreateById, ReferenceType.BusinessData);

        public Employee CreateBy
        {
            get { return GetRefEntity<Employee>(CreateByProperty); }
            set { SetRefEntity(CreateByProperty, value); }
        }

        /// <summary>
        /// 创建人参照属性
        /// </summary>
        public static readonly RefEntityProperty<Employee> CreateByProperty = P<InventoryFrozenCriteria>.RegisterRef<Employee>(e => e.CreateBy, CreateByIdProperty);
        #endregion

        #region TransDate
        /// <summary>
        /// 事务时间范围
        /// </summary>
        public DateRange TransDate
        {
            // Holds the DateRange object preset in the constructor until a caller assigns a
            // different one.
            get { return GetProperty<DateRange>(TransDateProperty); }
            set { SetProperty(TransDateProperty, value); }
        }
        [Label("事务日期")]
        public static readonly Property<DateRange> TransDateProperty = P<InventoryFrozenCriteria>.Register<DateRange>(e => e.TransDate);
        #endregion

        #region State
        /// <summary>
        /// 状态
        /// </summary>
        public FrozenState? State
        {
            // Nullable FrozenState, so leaving it unset keeps the criteria without any state
            // value.
            get { return GetProperty<FrozenState?>(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }
        [Label("状态")]
        public static readonly Property<FrozenState?> StateProperty = P<InventoryFrozenCriteria>.Register<FrozenState?>(e => e.State);
        #endregion

        #region WarehouseId,Warehouse Property
        /// <summary>
        /// 仓库
        /// </summary>
        public double? WarehouseId
        {
            // Kept separate from ErpWarehouseId below; the two are independent references with
            // their own id and entity properties.
            get { return (double?)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }
        public static readonly IRefIdProperty WarehouseIdProperty = P<InventoryFrozenCriteria>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.BusinessData);

        public Warehouse Warehouse
        {
            get { return GetRefEntity<Warehouse>(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 仓库参照属性
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<InventoryFrozenCriteria>.RegisterRef<Warehouse>(e => e.Warehouse, WarehouseIdProperty);
        #endregion

        #region ErpWarehouseId,ErpWarehouse Property
        /// <summary>
        /// 子库
        /// </summary>
        public double? ErpWarehouseId
        {
            // A second warehouse-type reference, to an ErpWarehouse, paired with
            // ErpWarehouseProperty in the same id-plus-entity way as the other references.
            get { return (double?)GetRefId(ErpWarehouseIdProperty); }
            set { SetRefId(ErpWarehouseIdProperty, value); }
        }
        [Label("ERP子库")]
        public static readonly IRefIdProperty ErpWarehouseIdProperty = P<InventoryFrozenCriteria>.RegisterRefId<double>(e => e.ErpWarehouseId, ReferenceType.BusinessData);

        public ErpWarehouse ErpWarehouse
        {
            get { return GetRefEntity<ErpWarehouse>(ErpWarehouseProperty); }
            set { SetRefEntity(ErpWarehouseProperty, value); }
        }

        /// <summary>
        /// 子库参照属性
        /// </summary>
        public static readonly RefEntityProperty<ErpWarehouse> ErpWarehouseProperty = P<InventoryFrozenCriteria>.RegisterRef<ErpWarehouse>(e => e.ErpWarehouse, ErpWarehouseIdProperty);
        #endregion
        #endregion

        #region 方法
        /// <summary>
        /// Resolves InventoryFrozenController from AppRuntime.Service on each call instead of
        /// holding it in a field, and passes this object, so every filter value set at that moment,
        /// including the default TransDate, travels with the request; the EntityList returned is
        /// the one the controller builds.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<InventoryFrozenController>().GetInventoryFrozen(this);
        }
        #endregion
    }
}
