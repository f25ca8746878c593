/*
 * Query entity that carries optional filters for searching stock counts and hands itself to
 * StockCountController.GetStockCounts when fetched. Each filter is a registered managed property
 * read and written through the entity's property store rather than a backing field. Reference
 * filters pair a nullable id property with an entity property registered against that id. The
 * constructor only prepares the transaction date range; every other filter is left as registered.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Rbac;
using CYVIVO.Items;
using CYVIVO;
using CYVIVO.Warehouses;
using CYVIVO.Resources.Employees;

namespace CYVIVO.WMS.INV.Count
{
    [QueryEntity]
    [Label("库存盘点查询实体")]
    [Serializable]
    public class StockCountCriteria : Criteria
    {
        /// <summary>
        /// Gives TransactionDate a new DateRange limited to the date part with a month range type;
        /// CreateDate and the other filters are not touched here.
        /// </summary>
        public StockCountCriteria()
        {
            this.TransactionDate = new DateRange();
            this.TransactionDate.DateTimePart = DateTimePart.Date;
            this.TransactionDate.DateRangeType = DateRangeType.Month;
        }

        #region basicProps

        /// <summary>
        /// Every filter follows one pattern: a static registration captured from a lambda, plus an
        /// accessor that goes through GetProperty and SetProperty, so values live in the property
        /// store and not in fields.
        /// </summary>
        [Label("单号")]
        public static readonly Property<string> NoProperty = P<StockCountCriteria>.Register(e => e.No);
        public string No
        {
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// State is nullable so it can be left unset; how an unset value narrows the search is
        /// decided by GetStockCounts, and the same holds for the result, operation type and monthly
        /// flags.
        /// </summary>
        [Label("状态")]
        public static readonly Property<CountState?> StateProperty = P<StockCountCriteria>.Register(e => e.State);
        public CountState? State
        {
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }

        [Label("盘点结果")]
        public static readonly Property<StockCountResult?> StockCountResultProperty = P<StockCountCriteria>.Register(e => e.StockCountResult);
        public StockCountResult? StockCountResult
        {
            get { return this.GetProperty(StockCountResultProperty); }
            set { this.SetProperty(StockCountResultProperty, value); }
        }

        [Label("操作类型")]
        public static readonly Property<StockCountType?> OperationTypeProperty = P<StockCountCriteria>.Register(e => e.OperationType);
        public StockCountType? OperationType
        {
            get { return this.GetProperty(OperationTypeProperty); }
            set { this.SetProperty(OperationTypeProperty, value); }
        }

        /// <summary>
        /// The reason filter has no label, unlike its neighbours; its id is stored through GetRefId
        /// and SetRefId and cast to double?.
        /// </summary>
        public static readonly IRefIdProperty ReasonIdProperty = P<StockCountCriteria>.RegisterRefId(e => e.ReasonId);
        public double? ReasonId
        {
            get { return (double?)this.GetRefId(ReasonIdProperty); }
            set { this.SetRefId(ReasonIdProperty, value); }
        }
        /// <summary>
        /// Registered against ReasonIdProperty, so the Reason entity and ReasonId describe the same
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Warehouses.Reason> ReasonProperty = P<StockCountCriteria>.RegisterRef(e => e.Reason, ReasonIdProperty);
        public CYVIVO.Warehouses.Reason Reason
        {
            get { return this.GetRefEntity(ReasonProperty); }
            set { this.SetRefEntity(ReasonProperty, value); }
        }


        [Label("来源单号")]
        public static readonly Property<string> SourceBillNoProperty = P<StockCountCriteria>.Register(e => e.SourceBillNo);
        public string SourceBillNo
        {
            get { return this.GetProperty(SourceBillNoProperty); }
            set { this.SetProperty(SourceBillNoProperty, value); }
        }

        /// <summary>
        /// Set to a new range by the constructor, so a fresh criteria object has a non-null
        /// transaction range unless a caller replaces it.
        /// </summary>
        [Label("事务日期")]
        public static readonly Property<DateRange> TransactionDateProperty = P<StockCountCriteria>.Register(e => e.TransactionDate);
        public DateRange TransactionDate
        {
            get { return this.GetProperty(TransactionDateProperty); }
            set { this.SetProperty(TransactionDateProperty, value); }
        }

        /// <summary>
        /// Item and warehouse follow the same id-plus-entity pairing as the reason filter, each
        /// entity registered against its own id property.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<StockCountCriteria>.RegisterRefId(e => e.ItemId);
        public double? ItemId
        {
            get { return (double?)this.GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<StockCountCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<StockCountCriteria>.RegisterRefId(e => e.WarehouseId);
        public double? WarehouseId
        {
            get { return (double?)this.GetRefId(WarehouseIdProperty); }
            set { this.SetRefId(WarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<StockCountCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return this.GetRefEntity(WarehouseProperty); }
            set { this.SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// The ERP sub-warehouse id uses GetRefNullableId and SetRefNullableId, while the item,
        /// warehouse and reason ids use GetRefId and SetRefId.
        /// </summary>
        [Label("ERP子库")]
        public static readonly IRefIdProperty ErpWarehouseIdProperty = P<StockCountCriteria>.RegisterRefId(e => e.ErpWarehouseId);
        public double? ErpWarehouseId
        {
            get { return (double?)this.GetRefNullableId(ErpWarehouseIdProperty); }
            set { this.SetRefNullableId(ErpWarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<ErpWarehouse> ErpWarehouseProperty = P<StockCountCriteria>.RegisterRef(e => e.ErpWarehouse, ErpWarehouseIdProperty);
        public ErpWarehouse ErpWarehouse
        {
            get { return this.GetRefEntity(ErpWarehouseProperty); }
            set { this.SetRefEntity(ErpWarehouseProperty, value); }
        }


        /// <summary>
        /// Unlike TransactionDate, the creation range gets no value from the constructor.
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<StockCountCriteria>.Register(e => e.CreateDate);
        public DateRange CreateDate
        {
            get { return this.GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// The creator id uses the nullable id accessors, like the ERP sub-warehouse id, and the
        /// Employee entity is registered against it.
        /// </summary>
        [Label("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty = P<StockCountCriteria>.RegisterRefId(e => e.CreateById);
        public double? CreateById
        {
            get { return (double?)this.GetRefNullableId(CreateByIdProperty); }
            set { this.SetRefNullableId(CreateByIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> CreateByProperty = P<StockCountCriteria>.RegisterRef(e => e.CreateBy, CreateByIdProperty);
        public Employee CreateBy
        {
            get { return this.GetRefEntity(CreateByProperty); }
            set { this.SetRefEntity(CreateByProperty, value); }
        }

        /// <summary>
        /// A plain string filter, not a reference to an employee entity.
        /// </summary>
        [Label("物料负责人")]
        public static readonly Property<string> ItemManagerNameProperty = P<StockCountCriteria>.Register(e => e.ItemManagerName);
        public string ItemManagerName
        {
            get { return this.GetProperty(ItemManagerNameProperty); }
            set { this.SetProperty(ItemManagerNameProperty, value); }
        }

        [Label("是否月度盘点")]
        public static readonly Property<YesNo?> IsStockMonthProperty = P<StockCountCriteria>.Register(e => e.IsStockMonth);
        public YesNo? IsStockMonth
        {
            get { return this.GetProperty(IsStockMonthProperty); }
            set { this.SetProperty(IsStockMonthProperty, value); }
        }


        #endregion

        #region override

        /// <summary>
        /// Resolves StockCountController from AppRuntime.Service on each call and passes this
        /// object, so a new filter takes effect only if GetStockCounts reads it.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<StockCountController>().GetStockCounts(this);
        }

        #endregion
    }
}
