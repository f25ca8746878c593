/*
 * Holds the filter values for the label history report. The query framework calls Fetch, which
 * resolves WmsReportController and passes this object to GetLabelHistoryViewModel, and returns
 * that list. Text filters are plain strings and the type filters are nullable enums. The
 * warehouse, ERP subinventory and transaction filters are nullable reference ids, each with a
 * navigation entity. The constructor sets CreateDate to an empty DateRange.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory.Transactions;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using CYVIVO.WMS.INV.Allocate;

namespace CYVIVO.WMS.INV.WmsReports
{
    /// <summary>
    /// 标签历史记录查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("标签历史记录查询")]
    public class LabelHistoryViewModelCriteria : Criteria
    {
        public LabelHistoryViewModelCriteria()
        {
            // Starting from an empty DateRange instead of null gives the date filter an object to
            // fill in.
            CreateDate = new DateRange();
        }

        /// <summary>
        /// 标签号
        /// </summary>
        [Label("标签号")]
        public static readonly Property<string> LabelNoProperty = P<LabelHistoryViewModelCriteria>.Register(e => e.LabelNo);
        public string LabelNo
        {
            get { return GetProperty(LabelNoProperty); }
            set { SetProperty(LabelNoProperty, value); }
        }

        /// <summary>
        /// 单据号
        /// </summary>
        [Label("单据号")]
        public static readonly Property<string> BillNoProperty = P<LabelHistoryViewModelCriteria>.Register(e => e.BillNo);
        /// <summary>
        /// Bill number filter as a string, matching the view's BillNo column.
        /// </summary>
        public string BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { SetProperty(BillNoProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly Property<string> ItemCodeProperty = P<LabelHistoryViewModelCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// Labeled as the item filter but holds an item code string, not an item reference.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 交易类型
        /// </summary>
        [Label("交易类型")]
        public static readonly Property<TransactionType?> TransactionTypeProperty = P<LabelHistoryViewModelCriteria>.Register(e => e.TransactionType);
        /// <summary>
        /// Nullable so the criteria can hold no transaction type; the view row's TransactionType is
        /// non-nullable.
        /// </summary>
        public TransactionType? TransactionType
        {
            get { return GetProperty(TransactionTypeProperty); }
            set { SetProperty(TransactionTypeProperty, value); }
        }

        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<LabelHistoryViewModelCriteria>.Register(e => e.LotCode);
        /// <summary>
        /// Lot code and product batch are separate filters, mirroring the view's two columns.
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
        public static readonly Property<string> ProductBatchProperty = P<LabelHistoryViewModelCriteria>.Register(e => e.ProductBatch);
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
            set { SetProperty(ProductBatchProperty, value); }
        }

        /// <summary>
        /// 物料管理员
        /// </summary>
        [Label("物料管理员")]
        public static readonly Property<string> ItemManagerNameProperty = P<LabelHistoryViewModelCriteria>.Register(e => e.ItemManagerName);
        /// <summary>
        /// Item manager filter as a name string, matching the view's ItemManagerName column.
        /// </summary>
        public string ItemManagerName
        {
            get { return GetProperty(ItemManagerNameProperty); }
            set { SetProperty(ItemManagerNameProperty, value); }
        }

        /// <summary>
        /// 单据类型
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<OrderType?> OrderTypeProperty = P<LabelHistoryViewModelCriteria>.Register(e => e.OrderType);
        /// <summary>
        /// Nullable counterpart of the view row's OrderType.
        /// </summary>
        public OrderType? OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// 创建人
        /// </summary>
        [Label("创建人")]
        public static readonly Property<string> CreateByNameProperty = P<LabelHistoryViewModelCriteria>.Register(e => e.CreateByName);
        /// <summary>
        /// Creator filter as a name string, like the view's CreateByName.
        /// </summary>
        public string CreateByName
        {
            get { return GetProperty(CreateByNameProperty); }
            set { SetProperty(CreateByNameProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<LabelHistoryViewModelCriteria>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// A nullable reference id read through GetRefNullableId, unlike the non-nullable GetRefId
        /// used by the overdue rule entities, so the warehouse filter can stay empty.
        /// </summary>
        public double? WarehouseId
        {
            get { return (double?)GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// Navigation entity registered on WarehouseIdProperty, so id and entity stand for the same
        /// warehouse.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<LabelHistoryViewModelCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// 仓库
        /// </summary>
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// ERP子库
        /// </summary>
        [Label("ERP子库")]
        public static readonly IRefIdProperty ErpWarehouseIdProperty = P<LabelHistoryViewModelCriteria>.RegisterRefId(e => e.ErpWarehouseId, ReferenceType.Normal);
        /// <summary>
        /// Same nullable reference pattern, for the ERP subinventory.
        /// </summary>
        public double? ErpWarehouseId
        {
            get { return (double?)GetRefNullableId(ErpWarehouseIdProperty); }
            set { SetRefNullableId(ErpWarehouseIdProperty, value); }
        }
        /// <summary>
        /// ErpWarehouse navigation registered on ErpWarehouseIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<ErpWarehouse> ErpWarehouseProperty = P<LabelHistoryViewModelCriteria>.RegisterRef(e => e.ErpWarehouse, ErpWarehouseIdProperty);
        /// <summary>
        /// ERP子库
        /// </summary>
        public ErpWarehouse ErpWarehouse
        {
            get { return GetRefEntity(ErpWarehouseProperty); }
            set { SetRefEntity(ErpWarehouseProperty, value); }
        }

        /// <summary>
        /// 单据小类
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<LabelHistoryViewModelCriteria>.RegisterRefId(e => e.TransactionId, ReferenceType.Normal);
        /// <summary>
        /// A nullable reference to Transaction; the view row's field with the same label is the
        /// plain double TranscationId.
        /// </summary>
        public double? TransactionId
        {
            get { return (double?)GetRefNullableId(TransactionIdProperty); }
            set { SetRefNullableId(TransactionIdProperty, value); }
        }
        /// <summary>
        /// Navigation entity for the transaction id above.
        /// </summary>
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<LabelHistoryViewModelCriteria>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        /// <summary>
        /// 单据小类
        /// </summary>
        public Transaction Transaction
        {
            get { return GetRefEntity(TransactionProperty); }
            set { SetRefEntity(TransactionProperty, value); }
        }

        /// <summary>
        /// 创建日期
        /// </summary>
        [Label("创建日期")]
        public static readonly Property<DateRange> CreateDateProperty = P<LabelHistoryViewModelCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// Setting this to null through the setter replaces the empty range the constructor put in
        /// place.
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        protected override EntityList Fetch()
        {
            // Passes this object to the controller and returns its list unchanged, so a new filter
            // added here must also be read in GetLabelHistoryViewModel.
            return Resolve<WmsReportController>().GetLabelHistoryViewModel(this);
        }
    }
}
