/*
 * Defines the row model, the query criteria and a small quantity record for the in-out-stock
 * summary report. The row model marks its fields with FieldSetting to place them in a row area, a
 * column area or a data area, so the report groups by warehouse and item along its rows and by
 * operation type and order type across its columns, with quantity in the cells. The criteria carry
 * a warehouse, an item type, an item and a date range. Fetch sends the criteria to the statistics
 * controller and wraps the single result it gets back in a new list.
 */
using System;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Core.Enums;
using CYVIVO.WMS.Receipt;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.INV;
using CYVIVO.Warehouses;
using System.Linq.Expressions;
using CYVIVO.WMS.Statistics.Commons;

namespace CYVIVO.WMS.Statistics.BillStock
{
    /// <summary>
    /// Each instance is one report row; the FieldSetting index orders fields within their area, so
    /// rows group warehouse (1), item code (2), item name (3), then item type (4).
    /// </summary>
    [Serializable]
    [RootEntity]
    public class BillStockViewModel : CYVIVO.Domain.ViewModel
    {
		/// <summary>
		/// 仓库
		/// </summary>
		[FieldSetting("仓库", FieldArea.RowArea,  1, With = 150, SummaryType = SummaryType.Custom)]
		[Label("仓库")]
		public static readonly CYVIVO.Domain.Property<string> WarehouseProperty = P<BillStockViewModel>.Register(e => e.Warehouse);
		public string Warehouse
		{
			get { return GetProperty(WarehouseProperty); }
			set { this.SetProperty(WarehouseProperty, value); }
		}
		/// <summary>
		/// 物料编码
		/// </summary>
		[FieldSetting("物料编码", FieldArea.RowArea,  2, With = 150, SummaryType = SummaryType.Custom)]
		[Label("物料编码")]
		public static readonly CYVIVO.Domain.Property<string> ItemCodeProperty = P<BillStockViewModel>.Register(e => e.ItemCode);
		public string ItemCode
		{
			get { return GetProperty(ItemCodeProperty); }
			set { this.SetProperty(ItemCodeProperty, value); }
		}
 		/// <summary>
		/// 物料名称
		/// </summary>
		[FieldSetting("物料名称", FieldArea.RowArea,  3, SummaryType = SummaryType.Custom)]
		[Label("物料名称")]
		public static readonly CYVIVO.Domain.Property<string> ItemNameProperty = P<BillStockViewModel>.Register(e => e.ItemName);
		public string ItemName
		{
			get { return GetProperty(ItemNameProperty); }
			set { this.SetProperty(ItemNameProperty, value); }
		}
		/// <summary>
		/// 基本分类
		/// </summary>
		[FieldSetting("基本分类", FieldArea.RowArea,  4, SummaryType = SummaryType.Custom)]
		[Label("基本分类")]
		public static readonly CYVIVO.Domain.Property<CYVIVO.Items.ItemType> ItemTypeProperty = P<BillStockViewModel>.Register(e => e.ItemType);
		/// <summary>
		/// Holds the item type enum for grouping, while ItemTypeName carries its display text.
		/// </summary>
		public CYVIVO.Items.ItemType ItemType
		{
			get { return GetProperty(ItemTypeProperty); }
			set { this.SetProperty(ItemTypeProperty, value); }
		}
		/// <summary>
		/// 基本分类名
		/// </summary>
		[Label("基本分类")]
		public static readonly CYVIVO.Domain.Property<string> ItemTypeNameProperty = P<BillStockViewModel>.Register(e => e.ItemTypeName);
		/// <summary>
		/// Has a label but no FieldSetting, so it is not placed in any report area.
		/// </summary>
		public string ItemTypeName
		{
			get { return GetProperty(ItemTypeNameProperty); }
			set { this.SetProperty(ItemTypeNameProperty, value); }
		}
		/// <summary>
		/// 操作类型
		/// </summary>
		[FieldSetting("操作类型", FieldArea.ColumnArea,  0, SummaryType = SummaryType.Custom)]
		[Label("操作类型")]
		public static readonly CYVIVO.Domain.Property<string> OperationTypeProperty = P<BillStockViewModel>.Register(e => e.OperationType);
		/// <summary>
		/// Index 0 in the column area makes operation type the outer column header, with order type
		/// (index 1) nested under it.
		/// </summary>
		public string OperationType
		{
			get { return GetProperty(OperationTypeProperty); }
			set { this.SetProperty(OperationTypeProperty, value); }
		}
		/// <summary>
		/// 单据类型
		/// </summary>
		[FieldSetting("单据类型", FieldArea.ColumnArea,  1)]
		[Label("单据类型")]
		public static readonly CYVIVO.Domain.Property<OrderType> OrderTypeProperty = P<BillStockViewModel>.Register(e => e.OrderType);
		/// <summary>
		/// Unlike the fields before it, this one sets no SummaryType in its FieldSetting.
		/// </summary>
		public OrderType OrderType
		{
			get { return GetProperty(OrderTypeProperty); }
			set { this.SetProperty(OrderTypeProperty, value); }
		}
		/// <summary>
		/// Display-text companion to OrderType, labelled but left out of the report areas like
		/// ItemTypeName.
		/// </summary>
		[Label("单据类型")]
		public static readonly CYVIVO.Domain.Property<string> OrderTypeNameProperty = P<BillStockViewModel>.Register(e => e.OrderTypeName);
		public string OrderTypeName
		{
			get { return GetProperty(OrderTypeNameProperty); }
			set { this.SetProperty(OrderTypeNameProperty, value); }
		}
		/// <summary>
		/// 数量
		/// </summary>
		[FieldSetting("数量", FieldArea.DataArea,  0, CellFormat="d")]
		[Label("数量")]
		public static readonly CYVIVO.Domain.Property<decimal?> QtyProperty = P<BillStockViewModel>.Register(e => e.Qty);
		/// <summary>
		/// The only data-area field, so it is the value shown in each cell; it is nullable, unlike
		/// the opening and closing stock totals below.
		/// </summary>
		public decimal? Qty
		{
			get { return GetProperty(QtyProperty); }
			set { this.SetProperty(QtyProperty, value); }
		}
		/// <summary>
		/// 列顺序
		/// </summary>
	 	[Label("列顺序")]
		public static readonly CYVIVO.Domain.Property<int> ColumIndexProperty = P<BillStockViewModel>.Register(e => e.ColumIndex);
		/// <summary>
		/// Labelled as a column order value, with no FieldSetting of its own.
		/// </summary>
		public int ColumIndex
		{
			get { return GetProperty(ColumIndexProperty); }
			set { this.SetProperty(ColumIndexProperty, value); }
		}

	 	/// <summary>
	 	/// Opening and closing stock are non-nullable decimals, so an unset value reads as 0 rather
	 	/// than null; neither is placed in a report area.
	 	/// </summary>
	 	[Label("期初库存")]
		public static readonly CYVIVO.Domain.Property<decimal> StartInvQtyProperty = P<BillStockViewModel>.Register(e => e.StartInvQty);
		public decimal StartInvQty
		{
			get { return GetProperty(StartInvQtyProperty); }
			set { this.SetProperty(StartInvQtyProperty, value); }
		}

	 	[Label("期末库存")]
		public static readonly CYVIVO.Domain.Property<decimal> EndInvQtyProperty = P<BillStockViewModel>.Register(e => e.EndInvQty);
		public decimal EndInvQty
		{
			get { return GetProperty(EndInvQtyProperty); }
			set { this.SetProperty(EndInvQtyProperty, value); }
		}
    }

    /// <summary>
    /// Query entity for the summary report; every filter field is nullable or a range object, so
    /// each one can be left blank.
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("进出存汇总报表")]
    public class BillStockViewModelCriteria : CYVIVO.Domain.Criteria
    {
        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly CYVIVO.Domain.IRefIdProperty WarehouseIdProperty = P<BillStockViewModelCriteria>.RegisterRefId(e => e.WarehouseId);
        public double? WarehouseId
        {
            get { return GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty = P<BillStockViewModelCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public CYVIVO.Warehouses.Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 基本分类
        /// </summary>
        [Label("基本分类")]
        public static readonly Domain.Property<CYVIVO.Items.ItemType?> ItemTypeProperty = P<BillStockViewModelCriteria>.Register(e => e.ItemType);
        /// <summary>
        /// Item type is stored directly as a nullable enum value, not as a reference id the way
        /// warehouse and item are.
        /// </summary>
        public CYVIVO.Items.ItemType? ItemType
        {
            get { return GetProperty(ItemTypeProperty); }
            set { SetProperty(ItemTypeProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly CYVIVO.Domain.IRefIdProperty ItemIdProperty = P<BillStockViewModelCriteria>.RegisterRefId(e => e.ItemId);
        public double? ItemId
        {
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<BillStockViewModelCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 日期范围
        /// </summary>
        [Label("日期")]
        public static readonly CYVIVO.Domain.Property<CYVIVO.ObjectModel.DateRange> StockDateProperty = P<BillStockViewModelCriteria>.Register(e => e.StockDate);
        /// <summary>
        /// The date range holds the reporting period of the query.
        /// </summary>
        public CYVIVO.ObjectModel.DateRange StockDate
        {
            get { return GetProperty(StockDateProperty); }
            set { SetProperty(StockDateProperty, value); }
        }

        /// <summary>
        /// Starts StockDate as a fresh DateRange, so code that reads the criteria gets an object
        /// instead of null unless the property is later set to null.
        /// </summary>
        public BillStockViewModelCriteria()
        {
            StockDate = new CYVIVO.ObjectModel.DateRange();
        }

        /// <summary>
        /// Builds a new list typed to BillStockReportViewModel and adds the one object
        /// GetBillStocks returns, so the result always has exactly one element whatever that object
        /// contains.
        /// </summary>
        protected override EntityList Fetch()
        {
            var list = new EntityList<BillStockReportViewModel> ();
            list.Add(AppRuntime.Service.Resolve<StatisticsController>().GetBillStocks(this));
            return list;
        }
    }
    /// <summary>
    /// 库存Map
    /// </summary>
    [Serializable]
    public class LotLpnOnhandQty
    {
        /// <summary>
        /// Plain auto-properties, not registered domain properties, so these values are not tracked
        /// by the property system; ids are doubles to match the reference ids used elsewhere.
        /// </summary>
        public double WarehouseId { get; set; }
        public double ItemId { get; set; }
        public decimal Qty { get; set; }
    }
}
