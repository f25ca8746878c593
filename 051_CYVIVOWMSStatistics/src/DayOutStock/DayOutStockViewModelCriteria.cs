/*
 * Holds the query filters for the daily outbound report and runs the query. The filters are
 * warehouse, order type, transaction, item, order number, deliver number and an outbound date
 * range. Each entity filter is registered as a pair: a nullable double id from RegisterRefId and
 * an entity property from RegisterRef that is bound to that id, so both accessors work on one
 * reference. Fetch resolves StatisticsController from AppRuntime.Service, passes this whole object
 * to GetDayOutStocks and returns the result inside an EntityList.
 */
using System;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.WMS.Statistics.Commons;
using CYVIVO.Warehouses;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.ObjectModel;


namespace CYVIVO.WMS.Statistics.DayOutStock
{
    /// <summary>
    /// 出库日报表。由&lt;查询&gt;节点类型 CYVIVO.WMS.Statistics.DayOutStock.DayOutStockViewModel组成。
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("出库日报表")]
    public class DayOutStockViewModelCriteria: Criteria
    {
        /// <summary>
        /// The constructor gives each new criteria object its own DateRange.
        /// </summary>
        public DayOutStockViewModelCriteria()
        {
            // Because of this, reading StockDate on a fresh object returns a DateRange rather than
            // null, unless a caller later sets it to null.
            StockDate = new DateRange();
        }

        /// <summary>
        /// 仓库。
        /// </summary>
        [Label("仓库")]
		public static readonly IRefIdProperty WarehouseIdProperty = P<DayOutStockViewModelCriteria>.RegisterRefId<double>(e => e.WarehouseId);
		/// <summary>
		/// WarehouseProperty is registered against WarehouseIdProperty, so the Warehouse entity and
		/// WarehouseId describe the same reference.
		/// </summary>
		public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<DayOutStockViewModelCriteria>.RegisterRef<Warehouse>(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// The id is a Nullable&lt;double&gt; that matches RegisterRefId&lt;double&gt;; null means
        /// no warehouse is referenced.
        /// </summary>
        public Nullable<double> WarehouseId
        {
            get 
			{
                // GetRefNullableId returns the stored id or null, and it does not load the entity.
                return GetRefNullableId(WarehouseIdProperty);
            }
            set
            {
				SetRefNullableId(WarehouseIdProperty , value);
            }
        }
        public Warehouse Warehouse
        {
            get
            {
               // The entity is read through WarehouseProperty, which is bound to the id above.
               return GetRefEntity<Warehouse>(WarehouseProperty);
            }
            set
            {
                SetRefEntity(WarehouseProperty,value);
            }
        }

        /// <summary>
        /// 仓库名称。
        /// </summary>
        [Label("仓库名称")]
		public static readonly Property<string> WarehouseNameProperty = P<DayOutStockViewModelCriteria>.Register<string>(e => e.WarehouseName);
        /// <summary>
        /// WarehouseName is a plain string, and nothing in this code ties it to the Warehouse
        /// reference.
        /// </summary>
        public string WarehouseName
        {
            get 
			{
                return GetProperty(WarehouseNameProperty);
            }
            set
            {
                 SetProperty(WarehouseNameProperty, value);
            }
        }

        /// <summary>
        /// 单据类型。
        /// </summary>
        [Label("单据类型")]
		public static readonly Property<Nullable<OrderType>> OrderTypeProperty = P<DayOutStockViewModelCriteria>.Register<Nullable<OrderType>>(e => e.OrderType);
        /// <summary>
        /// OrderType is a nullable enum, so it stays null until a caller sets it.
        /// </summary>
        public Nullable<OrderType> OrderType
        {
            get 
			{
                return GetProperty(OrderTypeProperty);
            }
            set
            {
                 SetProperty(OrderTypeProperty, value);
            }
        }

        /// <summary>
        /// 单据小类。
        /// </summary>
        [Label("单据小类")]
		public static readonly IRefIdProperty TransactionIdProperty = P<DayOutStockViewModelCriteria>.RegisterRefId<double>(e => e.TransactionId);
		public static readonly RefEntityProperty<Transaction> TransactionProperty = P<DayOutStockViewModelCriteria>.RegisterRef<Transaction>(e => e.Transaction, TransactionIdProperty);
        /// <summary>
        /// The transaction filter uses the same id and entity pairing as the warehouse filter,
        /// bound through TransactionIdProperty.
        /// </summary>
        public Nullable<double> TransactionId
        {
            get 
			{
                return GetRefNullableId(TransactionIdProperty);
            }
            set
            {
				SetRefNullableId(TransactionIdProperty , value);
            }
        }
        public Transaction Transaction
        {
            get
            {
               return GetRefEntity<Transaction>(TransactionProperty);
            }
            set
            {
                SetRefEntity(TransactionProperty,value);
            }
        }

        /// <summary>
        /// 物料。
        /// </summary>
        [Label("物料")]
		public static readonly IRefIdProperty ItemIdProperty = P<DayOutStockViewModelCriteria>.RegisterRefId<double>(e => e.ItemId);
		public static readonly RefEntityProperty<Item> ItemProperty = P<DayOutStockViewModelCriteria>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
        /// <summary>
        /// The item filter follows the same pattern, with ItemProperty bound to ItemIdProperty.
        /// </summary>
        public Nullable<double> ItemId
        {
            get 
			{
                return GetRefNullableId(ItemIdProperty);
            }
            set
            {
				SetRefNullableId(ItemIdProperty , value);
            }
        }
        public Item Item
        {
            get
            {
               return GetRefEntity<Item>(ItemProperty);
            }
            set
            {
                SetRefEntity(ItemProperty,value);
            }
        }

        /// <summary>
        /// 相关单号。
        /// </summary>
        [Label("相关单号")]
		public static readonly Property<string> OrderNoProperty = P<DayOutStockViewModelCriteria>.Register<string>(e => e.OrderNo);
        /// <summary>
        /// OrderNo and DeliverNo are stored as plain strings.
        /// </summary>
        public string OrderNo
        {
            get 
			{
                return GetProperty(OrderNoProperty);
            }
            set
            {
                 SetProperty(OrderNoProperty, value);
            }
        }

        /// <summary>
        /// 发运单号。
        /// </summary>
        [Label("发运单号")]
		public static readonly Property<string> DeliverNoProperty = P<DayOutStockViewModelCriteria>.Register<string>(e => e.DeliverNo);
        public string DeliverNo
        {
            get 
			{
                return GetProperty(DeliverNoProperty);
            }
            set
            {
                 SetProperty(DeliverNoProperty, value);
            }
        }

        /// <summary>
        /// 出库日期。
        /// </summary>
        [Label("出库日期")]
		public static readonly Property<DateRange> StockDateProperty = P<DayOutStockViewModelCriteria>.Register<DateRange>(e => e.StockDate);
        /// <summary>
        /// The setter can replace the DateRange created by the constructor with any value,
        /// including null.
        /// </summary>
        public DateRange StockDate
        {
            get 
			{
                return GetProperty(StockDateProperty);
            }
            set
            {
                 SetProperty(StockDateProperty, value);
            }
        }

		/// <summary>
		/// Fetch is the override that runs the query, and it returns a list typed on
		/// DayOutStockReportViewModel.
		/// </summary>
		protected override EntityList Fetch()
		{
			var result = new EntityList<DayOutStockReportViewModel>();
			// The whole criteria object is passed in, so GetDayOutStocks reads every filter set on
			// it, and its return value is added to the list through Add.
			result.Add(AppRuntime.Service.Resolve<StatisticsController>().GetDayOutStocks(this));
			return result;
		}
    }
}
