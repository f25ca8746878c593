/*
 * Defines the filter object for the item receive, issue and balance detail report, and runs the
 * report query from it. Each public property is backed by a static descriptor registered through
 * P<T>, and its getter and setter only read and write the framework's per-instance property store.
 * The warehouse, storage location and creator filters are each stored as a nullable id and exposed
 * again as an entity, with the entity descriptor built from the id descriptor. The filters sit
 * beside two values, MaxPage and LastBalanceQty, that are not filters. Fetch hands the whole
 * object to ItemIoReportController.GetItemIoSummarys and returns its list unchanged.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Resources.Employees;

namespace CYVIVO.Inventory.Onhands.ViewModels
{
    /// <summary>
    /// 物料收发存明细报表查询-查询条件
    /// </summary>
    [Serializable, QueryEntity]
    public class ItemIoSRPageViewModelCriteria : CYVIVO.Domain.Criteria
    {
        #region "Property"

        /// <summary>
        /// A single string, whatever it contains; Fetch does not split or check it before passing
        /// the criteria on.
        /// </summary>
        [Label("物料编码")]
        public static readonly CYVIVO.Domain.Property<string> ItemCodesProperty = P<ItemIoSRPageViewModelCriteria>.Register(e => e.ItemCodes);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCodes
        {
            get { return GetProperty(ItemCodesProperty); }
            set { SetProperty(ItemCodesProperty, value); }
        }

        [Label("仓库编码")]
        public static readonly CYVIVO.Domain.Property<string> WarehouseCodeProperty = P<ItemIoSRPageViewModelCriteria>.Register(e => e.WarehouseCode);
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
            set { SetProperty(WarehouseCodeProperty, value); }
        }

        [Label("批次号")]
        public static readonly CYVIVO.Domain.Property<string> LotCodeProperty = P<ItemIoSRPageViewModelCriteria>.Register(e => e.LotCode);
        /// <summary>
        /// 批次号
        /// </summary>
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        [Label("生产批次")]
        public static readonly CYVIVO.Domain.Property<string> ProductionLotProperty = P<ItemIoSRPageViewModelCriteria>.Register(e => e.ProductionLot);
        /// <summary>
        /// 生产批次
        /// </summary>
        public string ProductionLot
        {
            get { return GetProperty(ProductionLotProperty); }
            set { SetProperty(ProductionLotProperty, value); }
        }

        /// <summary>
        /// Stored as a nullable double through GetRefNullableId/SetRefNullableId, so an unset
        /// sub-warehouse reads as null rather than 0.
        /// </summary>
        [Label("ERP子库")]
        public static readonly CYVIVO.Domain.IRefIdProperty ErpWarehouseIdProperty = P<ItemIoSRPageViewModelCriteria>.RegisterRefId<double>(e => e.ErpWarehouseId, ReferenceType.None);
        /// <summary>
        /// ERP子库
        /// </summary>
        public double? ErpWarehouseId
        {
            get { return GetRefNullableId(ErpWarehouseIdProperty); }
            set { SetRefNullableId(ErpWarehouseIdProperty, value); }
        }
        /// <summary>
        /// Must stay below ErpWarehouseIdProperty: static initializers run in textual order, and
        /// RegisterRef reads the id descriptor, which would still be null if this line came first.
        /// The id and the entity are two views of one stored reference.
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Warehouses.ErpWarehouse> ErpWarehouseProperty = P<ItemIoSRPageViewModelCriteria>.RegisterRef(e => e.ErpWarehouse, ErpWarehouseIdProperty);
        /// <summary>
        /// ERP子库
        /// </summary>
        public CYVIVO.Warehouses.ErpWarehouse ErpWarehouse
        {
            get { return GetRefEntity(ErpWarehouseProperty); }
            set { SetRefEntity(ErpWarehouseProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("库位")]
        public static readonly CYVIVO.Domain.IRefIdProperty StorageLocationIdProperty = P<ItemIoSRPageViewModelCriteria>.RegisterRefId<double>(e => e.StorageLocationId, ReferenceType.None);
        /// <summary>
        /// 库位
        /// </summary>
        public double? StorageLocationId
        {
            get { return GetRefNullableId(StorageLocationIdProperty); }
            set { SetRefNullableId(StorageLocationIdProperty, value); }
        }
        /// <summary>
        /// Same ordering rule as ErpWarehouseProperty: StorageLocationIdProperty has to be
        /// initialized before this registration reads it.
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Warehouses.StorageLocation> StorageLocationProperty = P<ItemIoSRPageViewModelCriteria>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        /// <summary>
        /// 库位
        /// </summary>
        public CYVIVO.Warehouses.StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// Nullable, so the filter can be left unset instead of being forced to the enum's first
        /// value.
        /// </summary>
        [Label("交易类型")]
        public static readonly CYVIVO.Domain.Property<Inventory.Transactions.TransactionType?> TransactionTypeProperty = P<ItemIoSRPageViewModelCriteria>.Register(e => e.TransactionType);
        /// <summary>
        /// 交易类型
        /// </summary>
        public Inventory.Transactions.TransactionType? TransactionType
        {
            get { return GetProperty(TransactionTypeProperty); }
            set { SetProperty(TransactionTypeProperty, value); }
        }

        [Label("创建人")]
        public static readonly CYVIVO.Domain.IRefIdProperty CreateByIdProperty = P<ItemIoSRPageViewModelCriteria>.RegisterRefId<double>(e => e.CreateById, ReferenceType.None);
        /// <summary>
        /// 创建人
        /// </summary>
        public double? CreateById
        {
            get { return GetRefNullableId(CreateByIdProperty); }
            set { SetRefNullableId(CreateByIdProperty, value); }
        }
        /// <summary>
        /// Same id-plus-entity pairing as the warehouse filters, with Employee as the referenced
        /// type; declaration order matters here too.
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<Employee> CreateByProperty = P<ItemIoSRPageViewModelCriteria>.RegisterRef(e => e.CreateBy, CreateByIdProperty);
        /// <summary>
        /// 创建人
        /// </summary>
        public Employee CreateBy
        {
            get { return GetRefEntity(CreateByProperty); }
            set { SetRefEntity(CreateByProperty, value); }
        }

        /// <summary>
        /// One DateRange value carries both ends of the period, so the controller gets the start
        /// and end together in a single property.
        /// </summary>
        [Label("交易时间")]
        public static readonly CYVIVO.Domain.Property<CYVIVO.ObjectModel.DateRange> TransactionDateProperty = P<ItemIoSRPageViewModelCriteria>.Register(e => e.TransactionDate);
        /// <summary>
        /// 交易时间
        /// </summary>
        public CYVIVO.ObjectModel.DateRange TransactionDate
        {
            get { return GetProperty(TransactionDateProperty); }
            set { SetProperty(TransactionDateProperty, value); }
        }

        /// <summary>
        /// Together with LastBalanceQty, stored on the criteria so that whatever a caller sets here
        /// goes to the controller with every Fetch call.
        /// </summary>
        [Label("已翻最大页")]
        public static readonly CYVIVO.Domain.Property<int> MaxPageProperty = P<ItemIoSRPageViewModelCriteria>.Register(e => e.MaxPage);
        /// <summary>
        /// 已翻最大页
        /// </summary>
        public int MaxPage
        {
            get { return GetProperty(MaxPageProperty); }
            set { SetProperty(MaxPageProperty, value); }
        }

        /// <summary>
        /// Kept as a string, not a decimal, so any arithmetic on it first needs the reader to parse
        /// it.
        /// </summary>
        [Label("上一页结存")]
        public static readonly CYVIVO.Domain.Property<string> LastBalanceQtyProperty = P<ItemIoSRPageViewModelCriteria>.Register(e => e.LastBalanceQty);
        /// <summary>
        /// 上一页结存
        /// </summary>
        public string LastBalanceQty
        {
            get { return GetProperty(LastBalanceQtyProperty); }
            set { SetProperty(LastBalanceQtyProperty, value); }
        }

        #endregion

        /// <summary>
        /// Resolves the controller from the service container on each call and passes this instance
        /// itself, so all the properties above, the two non-filter values included, reach
        /// GetItemIoSummarys. Its EntityList is returned with no further filtering or paging here.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ItemIoReportController>().GetItemIoSummarys(this);
        }
    }
}
