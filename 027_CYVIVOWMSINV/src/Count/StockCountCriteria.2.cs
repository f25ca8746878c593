using System;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Host.Service;
using CYVIVO.Services;
using CYVIVO.Core.BillNumbers;
using CYVIVO.Packages;
using CYVIVO.Warehouses;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.LifetimeManagement;
using CYVIVO.Rbac;
using CYVIVO.WMS.Basic;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.Transaction;
using CYVIVO.WorkFlow;
using CYVIVO.WorkFlow.Interface;
using CYVIVO.Core;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// Search form for stock counts. Every filter is optional; a null value or an unset reference
    /// leaves that field unfiltered.
    /// </summary>
    [Serializable]
    [Label("库存盘点查询实体"), QueryEntity]
    public class StockCountCriteria : Criteria
    {
        /// <summary>
        /// By default the form searches transactions dated today, at day precision, so an untouched
        /// form does not list every count.
        /// </summary>
        public StockCountCriteria()
        {
            this.TransactionDate = new DateRange();
            this.TransactionDate.DateTimePart = DateTimePart.Day;
            this.TransactionDate.DateRangeType = DateRangeType.Today;
        }

        #region Properties

        [Label("单号")]
        public static readonly Property<string> NoProperty = P<StockCountCriteria>.Register(e => e.No);
        public string No
        {
            get { return GetProperty<string>(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        [Label("状态")]
        public static readonly Property<CountState?> StateProperty = P<StockCountCriteria>.Register(e => e.State);
        public CountState? State
        {
            get { return GetProperty<CountState?>(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        [Label("盘点结果")]
        public static readonly Property<StockCountResult?> StockCountResultProperty = P<StockCountCriteria>.Register(e => e.StockCountResult);
        public StockCountResult? StockCountResult
        {
            get { return GetProperty<StockCountResult?>(StockCountResultProperty); }
            set { SetProperty(StockCountResultProperty, value); }
        }

        [Label("操作类型")]
        public static readonly Property<StockCountType?> OperationTypeProperty = P<StockCountCriteria>.Register(e => e.OperationType);
        public StockCountType? OperationType
        {
            get { return GetProperty<StockCountType?>(OperationTypeProperty); }
            set { SetProperty(OperationTypeProperty, value); }
        }


        /// <summary>
        /// Reference ids are doubles, matching the id type of the referenced entities. Setting the
        /// id or the entity keeps the pair in step through the managed reference.
        /// </summary>
        public static readonly IRefIdProperty ReasonIdProperty = P<StockCountCriteria>.RegisterRefId(e => e.ReasonId, ReferenceType.Normal);
        public double? ReasonId
        {
            get { return (double?)GetRefId(ReasonIdProperty); }
            set { SetRefId(ReasonIdProperty, value); }
        }
        public static readonly RefEntityProperty<Reason> ReasonProperty = P<StockCountCriteria>.RegisterRef(e => e.Reason, ReasonIdProperty);
        public Reason Reason
        {
            get { return GetRefEntity<Reason>(ReasonProperty); }
            set { SetRefEntity(ReasonProperty, value); }
        }


        [Label("来源单号")]
        public static readonly Property<string> SourceBillNoProperty = P<StockCountCriteria>.Register(e => e.SourceBillNo);
        public string SourceBillNo
        {
            get { return GetProperty<string>(SourceBillNoProperty); }
            set { SetProperty(SourceBillNoProperty, value); }
        }

        [Label("事务日期")]
        public static readonly Property<DateRange> TransactionDateProperty = P<StockCountCriteria>.Register(e => e.TransactionDate);
        public DateRange TransactionDate
        {
            get { return GetProperty<DateRange>(TransactionDateProperty); }
            set { SetProperty(TransactionDateProperty, value); }
        }


        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<StockCountCriteria>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double? ItemId
        {
            get { return (double?)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Items.Item> ItemProperty = P<StockCountCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        public Items.Item Item
        {
            get { return GetRefEntity<Items.Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }


        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<StockCountCriteria>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        public double? WarehouseId
        {
            get { return (double?)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<StockCountCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity<Warehouse>(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }


        /// <summary>
        /// Unlike the reason, item and warehouse references, this id and the creator id are read
        /// and written through the nullable-id accessors, so an empty value stays null rather than
        /// a default id.
        /// </summary>
        [Label("ERP子库")]
        public static readonly IRefIdProperty ErpWarehouseIdProperty = P<StockCountCriteria>.RegisterRefId(e => e.ErpWarehouseId, ReferenceType.Normal);
        public double? ErpWarehouseId
        {
            get { return (double?)GetRefNullableId(ErpWarehouseIdProperty); }
            set { SetRefNullableId(ErpWarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<ErpWarehouse> ErpWarehouseProperty = P<StockCountCriteria>.RegisterRef(e => e.ErpWarehouse, ErpWarehouseIdProperty);
        public ErpWarehouse ErpWarehouse
        {
            get { return GetRefEntity<ErpWarehouse>(ErpWarehouseProperty); }
            set { SetRefEntity(ErpWarehouseProperty, value); }
        }


        /// <summary>
        /// Unlike the transaction date, the creation range is not created in the constructor and
        /// starts unset.
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<StockCountCriteria>.Register(e => e.CreateDate);
        public DateRange CreateDate
        {
            get { return GetProperty<DateRange>(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        [Label("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty = P<StockCountCriteria>.RegisterRefId(e => e.CreateById, ReferenceType.Normal);
        public double? CreateById
        {
            get { return (double?)GetRefNullableId(CreateByIdProperty); }
            set { SetRefNullableId(CreateByIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> CreateByProperty = P<StockCountCriteria>.RegisterRef(e => e.CreateBy, CreateByIdProperty);
        public Employee CreateBy
        {
            get { return GetRefEntity<Employee>(CreateByProperty); }
            set { SetRefEntity(CreateByProperty, value); }
        }

        [Label("物料负责人")]
        public static readonly Property<string> ItemManagerNameProperty = P<StockCountCriteria>.Register(e => e.ItemManagerName);
        public string ItemManagerName
        {
            get { return GetProperty<string>(ItemManagerNameProperty); }
            set { SetProperty(ItemManagerNameProperty, value); }
        }


        /// <summary>
        /// Nullable so that "no preference" can be told apart from an explicit yes or no.
        /// </summary>
        [Label("是否月度盘点")]
        public static readonly Property<YesNo?> IsStockMonthProperty = P<StockCountCriteria>.Register(e => e.IsStockMonth);
        public YesNo? IsStockMonth
        {
            get { return GetProperty<YesNo?>(IsStockMonthProperty); }
            set { SetProperty(IsStockMonthProperty, value); }
        }


        #endregion



        /// <summary>
        /// 查询库存盘点单
        /// </summary>
        protected override EntityList Fetch()
        {
            // The query is delegated to the controller resolved at run time, which receives this
            // form with all of its filters.
            return AppRuntime.Service.Resolve<StockCountController>().GetStockCounts(this);
        }
    }
}
