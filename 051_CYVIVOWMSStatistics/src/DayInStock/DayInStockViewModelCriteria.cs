/*
 * Describes the filter for the daily inbound stock report and runs the query for it. Warehouse,
 * transaction and item are each stored as a nullable double id, with a reference property
 * registered against that id. Beside these are plain text filters for warehouse name, order number
 * and ASN number, an OrderType filter and a date range. Fetch hands the whole criteria object to
 * StatisticsController.GetDayInStocks, so any filter read there comes from these properties.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.WMS.Statistics;
using CYVIVO.Warehouses;
using System;

namespace CYVIVO.WMS.Statistics.DayInStock{
	/// <summary>
	///入库日报表
	/// </summary>
    [Serializable]
	[QueryEntity]
	[Label("入库日报表")]
    public class DayInStockViewModelCriteria : Criteria
    {
        public DayInStockViewModelCriteria ()
        {
            // Gives every new criteria a freshly constructed DateRange, so StockDate is not null
            // before a range is chosen.
            this.StockDate = new DateRange();
        }
        
        /// <summary>
        
        ///仓库
        
        /// </summary>
        [Label("仓库")]
		public static readonly IRefIdProperty WarehouseIdProperty = P<DayInStockViewModelCriteria>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.Normal);

        /// <summary>
        /// The id is read through GetRefNullableId and cast to double?, so null means no warehouse
        /// is chosen. It is registered with ReferenceType.Normal.
        /// </summary>
        public double? WarehouseId
        {
            get { return (double?)this.GetRefNullableId(DayInStockViewModelCriteria.WarehouseIdProperty); }
            set { this.SetRefNullableId(DayInStockViewModelCriteria.WarehouseIdProperty, value); }
        }

        /// <summary>
        /// Registered against WarehouseIdProperty, so this entity property and WarehouseId describe
        /// the same reference. Transaction and Item below follow the same pairing with their own id
        /// properties.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty = P<DayInStockViewModelCriteria>.RegisterRef(e => e.Warehouse, DayInStockViewModelCriteria.WarehouseIdProperty);

        public CYVIVO.Warehouses.Warehouse Warehouse
        {
            get { return this.GetRefEntity<CYVIVO.Warehouses.Warehouse>(DayInStockViewModelCriteria.WarehouseProperty); }
            set { this.SetRefEntity(DayInStockViewModelCriteria.WarehouseProperty, value); }
        }
        /// <summary>
        
        ///仓库名称
        
        /// </summary>
        [Label("仓库名称")]
		public static readonly Property<string> WarehouseNameProperty = P<DayInStockViewModelCriteria>.Register(e => e.WarehouseName);

        /// <summary>
        /// A text filter kept separately from the Warehouse reference and its id.
        /// </summary>
        public string WarehouseName
        {
            get { return this.GetProperty(WarehouseNameProperty); }
            set { this.SetProperty(WarehouseNameProperty, value); }
        }

        /// <summary>
        
        ///单据大类
        
        /// </summary>
        [Label("单据大类")]
		public static readonly Property<OrderType?> OrderTypeProperty = P<DayInStockViewModelCriteria>.Register(e => e.OrderType);

        /// <summary>
        /// Nullable, so null means no order type has been set for the filter.
        /// </summary>
        public OrderType? OrderType
        {
            get { return this.GetProperty(OrderTypeProperty); }
            set { this.SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        
        ///单据小类
        
        /// </summary>
        [Label("单据小类")]
		public static readonly IRefIdProperty TransactionIdProperty = P<DayInStockViewModelCriteria>.RegisterRefId<double>(e => e.TransactionId, ReferenceType.Normal);

        /// <summary>
        /// Labelled as the bill sub type and stored as a nullable double id in the same way as
        /// WarehouseId.
        /// </summary>
        public double? TransactionId
        {
            get { return (double?)this.GetRefNullableId(DayInStockViewModelCriteria.TransactionIdProperty); }
            set { this.SetRefNullableId(DayInStockViewModelCriteria.TransactionIdProperty, value); }
        }

        public static readonly RefEntityProperty<CYVIVO.Inventory.Transactions.Transaction> TransactionProperty = P<DayInStockViewModelCriteria>.RegisterRef(e => e.Transaction, DayInStockViewModelCriteria.TransactionIdProperty);

        public CYVIVO.Inventory.Transactions.Transaction Transaction
        {
            get { return this.GetRefEntity<CYVIVO.Inventory.Transactions.Transaction>(DayInStockViewModelCriteria.TransactionProperty); }
            set { this.SetRefEntity(DayInStockViewModelCriteria.TransactionProperty, value); }
        }
        /// <summary>
        
        ///物料
        
        /// </summary>
        [Label("物料")]
		public static readonly IRefIdProperty ItemIdProperty = P<DayInStockViewModelCriteria>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);

        public double? ItemId
        {
            get { return (double?)this.GetRefNullableId(DayInStockViewModelCriteria.ItemIdProperty); }
            set { this.SetRefNullableId(DayInStockViewModelCriteria.ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<DayInStockViewModelCriteria>.RegisterRef(e => e.Item, DayInStockViewModelCriteria.ItemIdProperty);

        public CYVIVO.Items.Item Item
        {
            get { return this.GetRefEntity<CYVIVO.Items.Item>(DayInStockViewModelCriteria.ItemProperty); }
            set { this.SetRefEntity(DayInStockViewModelCriteria.ItemProperty, value); }
        }
        /// <summary>
        
        ///相关订单号
        
        /// </summary>
        [Label("相关订单号")]
		public static readonly Property<string> OrderNoProperty = P<DayInStockViewModelCriteria>.Register(e => e.OrderNo);

        /// <summary>
        /// OrderNo and AsnNo are free text properties and stay null until they are set.
        /// </summary>
        public string OrderNo
        {
            get { return this.GetProperty(OrderNoProperty); }
            set { this.SetProperty(OrderNoProperty, value); }
        }

        /// <summary>
        
        ///ASN单号
        
        /// </summary>
        [Label("ASN单号")]
		public static readonly Property<string> AsnNoProperty = P<DayInStockViewModelCriteria>.Register(e => e.AsnNo);

        public string AsnNo
        {
            get { return this.GetProperty(AsnNoProperty); }
            set { this.SetProperty(AsnNoProperty, value); }
        }

        /// <summary>
        
        ///入库日期
        
        /// </summary>
        [Label("入库日期")]
		public static readonly Property<DateRange> StockDateProperty = P<DayInStockViewModelCriteria>.Register(e => e.StockDate);

        /// <summary>
        /// The constructor sets this to a new DateRange, and assigning null here replaces that
        /// default.
        /// </summary>
        public DateRange StockDate
        {
            get { return this.GetProperty(StockDateProperty); }
            set { this.SetProperty(StockDateProperty, value); }
        }
    /// <summary>
    /// Builds the result list for this query. It creates an EntityList of
    /// DayInStockReportViewModel, asks StatisticsController for the day in stock data using this
    /// criteria, and returns the list.
    /// </summary>
    protected override CYVIVO.Domain.EntityList Fetch()
    {
        var list = new EntityList<DayInStockReportViewModel>();

        // The controller is resolved from AppRuntime.Service on each call, and whatever
        // GetDayInStocks returns goes to a single Add call on the list.
        list.Add(AppRuntime.Service.Resolve<StatisticsController>().GetDayInStocks(this));

        return list;
    }
    }
}
