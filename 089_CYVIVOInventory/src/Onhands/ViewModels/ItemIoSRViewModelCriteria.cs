/*
 * Holds the filters for the stock movement report and runs it. Item, warehouse, ERP sub-warehouse,
 * storage location and creator are each registered as a pair: a nullable double id property and an
 * entity property bound to that id. Lot code, production lot, transaction type and transaction
 * date are plain values. Fetch hands the whole criteria object to GetItemIoSummarys on an
 * ItemIoReportController resolved from AppRuntime.Service and returns its list, so the fields here
 * are what that method receives.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Services;
namespace CYVIVO.Inventory.Onhands.ViewModels
{
  /// <summary>
   /// 库存移动报表Criteria
   /// </summary>
  [Serializable]
  [QueryEntity]
  public class ItemIoSRViewModelCriteria : Criteria
    {
        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ItemIoSRViewModelCriteria>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// The id is read through GetRefNullableId and exposed as double?, so the criteria can hold
        /// no item at all.
        /// </summary>
        public double? ItemId
        {
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        /// <summary>
        /// Registering the entity property with ItemIdProperty ties Item to that id property. The
        /// same id-then-entity registration is used for every reference further down.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty =
            P<ItemIoSRViewModelCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<ItemIoSRViewModelCriteria>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// Nullable warehouse id, paired with the Warehouse entity property registered just below
        /// it.
        /// </summary>
        public double? WarehouseId
        {
            get { return GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty =
            P<ItemIoSRViewModelCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }
        /// <summary>
        /// 批次号
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<ItemIoSRViewModelCriteria>.Register(e => e.LotCode);
        /// <summary>
        /// Lot code is a plain string property with no reference behind it, unlike the id-based
        /// filters.
        /// </summary>
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }
        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductionLotProperty = P<ItemIoSRViewModelCriteria>.Register(e => e.ProductionLot);
        /// <summary>
        /// Production lot is stored separately from LotCode under its own property.
        /// </summary>
        public string ProductionLot
        {
            get { return GetProperty(ProductionLotProperty); }
            set { SetProperty(ProductionLotProperty, value); }
        }
        /// <summary>
        /// ERP子库
        /// </summary>
        [Label("ERP子库")]
        public static readonly IRefIdProperty ErpWarehouseIdProperty = P<ItemIoSRViewModelCriteria>.RegisterRefId<double>(e => e.ErpWarehouseId, ReferenceType.Normal);
        /// <summary>
        /// ERP sub-warehouse id, paired with ErpWarehouseProperty below, and read as null when no
        /// sub-warehouse is set.
        /// </summary>
        public double? ErpWarehouseId
        {
            get { return GetRefNullableId(ErpWarehouseIdProperty); }
            set { SetRefNullableId(ErpWarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<ErpWarehouse> ErpWarehouseProperty =
            P<ItemIoSRViewModelCriteria>.RegisterRef(e => e.ErpWarehouse, ErpWarehouseIdProperty);
        public ErpWarehouse ErpWarehouse
        {
            get { return GetRefEntity(ErpWarehouseProperty); }
            set { SetRefEntity(ErpWarehouseProperty, value); }
        }
        /// <summary>
        ///库位
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<ItemIoSRViewModelCriteria>.RegisterRefId<double>(e => e.StorageLocationId, ReferenceType.Normal);
        /// <summary>
        /// Storage location id, paired with StorageLocationProperty below, following the same
        /// nullable pattern.
        /// </summary>
        public double? StorageLocationId
        {
            get { return GetRefNullableId(StorageLocationIdProperty); }
            set { SetRefNullableId(StorageLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty =
            P<ItemIoSRViewModelCriteria>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        ///交易类型
        /// </summary>
        [Label("交易类型")]
        public static readonly Property<TransactionType?> TransactionTypeProperty = P<ItemIoSRViewModelCriteria>.Register(e => e.TransactionType);
        /// <summary>
        /// The type is nullable, so the criteria can leave the transaction type unset instead of
        /// forcing one enum value.
        /// </summary>
        public TransactionType? TransactionType
        {
            get { return GetProperty(TransactionTypeProperty); }
            set { SetProperty(TransactionTypeProperty, value); }
        }
        /// <summary>
        /// 创建人
        /// </summary>        
        [Label("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty =
            P<ItemIoSRViewModelCriteria>.RegisterRefId<double>(e => e.CreateById, ReferenceType.Normal);
        /// <summary>
        /// Creator is an Employee reference, stored as a nullable id like the other references in
        /// this class.
        /// </summary>
        public double? CreateById
        {
            get { return GetRefNullableId(CreateByIdProperty); }
            set { SetRefNullableId(CreateByIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> CreateByProperty =
            P<ItemIoSRViewModelCriteria>.RegisterRef(e => e.CreateBy, CreateByIdProperty);
        public Employee CreateBy
        {
            get { return GetRefEntity(CreateByProperty); }
            set { SetRefEntity(CreateByProperty, value); }
        }
        /// <summary>
        /// 交易时间
        /// </summary>
        [Label("交易时间")] public static readonly Property<DateRange> TransactionDateProperty =
            P<ItemIoSRViewModelCriteria>.Register(e => e.TransactionDate);
        /// <summary>
        /// 交易时间
        /// </summary>
        public DateRange TransactionDate
        {
            // The transaction period is held as one DateRange value under TransactionDateProperty.
            get { return GetProperty(TransactionDateProperty); }
            set { SetProperty(TransactionDateProperty, value); }
        }
        /// <summary>
        /// The criteria object itself is passed on, so every filter set on it reaches
        /// GetItemIoSummarys; the controller is resolved from AppRuntime.Service on each fetch.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ItemIoReportController>()
                .GetItemIoSummarys(this);
        }
    }
}
