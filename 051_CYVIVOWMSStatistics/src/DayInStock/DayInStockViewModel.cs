/*
 * Holds one row of the daily inbound stock report: the receiving warehouse, the year, month and
 * date of stocking, and three nullable figures for receipt bills, item kinds and received
 * quantity. Each value is a registered Property that is read and written through GetProperty and
 * SetProperty. FieldSetting attributes place the fields into the row, column and data areas of the
 * report layout. The Criteria property keeps the query block that the row belongs to.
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
using CYVIVO.WMS.Statistics.Commons;
using CYVIVO.Warehouses;
using System;
namespace CYVIVO.WMS.Statistics.DayInStock{
    /// <summary>
	///入库日报表
	/// </summary>
    [Serializable]
	[RootEntity]
    public class DayInStockViewModel : ViewModel
    {
        public DayInStockViewModel()
        {
        }
        /// <summary>
        /// Warehouse is the only field placed in the column area, at position 1 with its With
        /// setting at 150, and it asks for a custom summary type instead of a built-in one.
        /// </summary>
        [Label("收货仓库")]
 	[FieldSetting("收货仓库", FieldArea.ColumnArea, 1, With = 150, SummaryType = SummaryType.Custom)]
		public static readonly Property<string> WarehouseProperty = P<DayInStockViewModel>.Register(e => e.Warehouse);

        public string Warehouse
        {
            get { return this.GetProperty(WarehouseProperty); }
            set { this.SetProperty(WarehouseProperty, value); }
        }

        /// <summary>
        /// Year, Month and InStockDate share the row area at positions 0, 1 and 2, so changing one
        /// of these numbers moves that field among the row fields.
        /// </summary>
        [Label("年")]
 	[FieldSetting("年", FieldArea.RowArea, 0)]
		public static readonly Property<int> YearProperty = P<DayInStockViewModel>.Register(e => e.Year);

        public int Year
        {
            get { return this.GetProperty(YearProperty); }
            set { this.SetProperty(YearProperty, value); }
        }

        [Label("月")]
 	[FieldSetting("月", FieldArea.RowArea, 1)]
		public static readonly Property<int> MonthProperty = P<DayInStockViewModel>.Register(e => e.Month);

        public int Month
        {
            get { return this.GetProperty(MonthProperty); }
            set { this.SetProperty(MonthProperty, value); }
        }

        [Label("入库日期")]
 	[FieldSetting("入库日期", FieldArea.RowArea, 2)]
		public static readonly Property<DateTime> InStockDateProperty = P<DayInStockViewModel>.Register(e => e.InStockDate);

        public DateTime InStockDate
        {
            get { return this.GetProperty(InStockDateProperty); }
            set { this.SetProperty(InStockDateProperty, value); }
        }

        /// <summary>
        /// BillQty, ItemQty and CollectQty fill data area positions 1 to 3 with cell format d. They
        /// are nullable, so a row can leave a figure unset instead of holding zero.
        /// </summary>
        [Label("收货单数")]
        [FieldSetting("收货单数", FieldArea.DataArea, 1, CellFormat = "d")]
		public static readonly Property<decimal?> BillQtyProperty = P<DayInStockViewModel>.Register(e => e.BillQty);

        public decimal? BillQty
        {
            get { return this.GetProperty(BillQtyProperty); }
            set { this.SetProperty(BillQtyProperty, value); }
        }

        [Label("收货品种数")]
        [FieldSetting("收货品种数", FieldArea.DataArea, 2, CellFormat = "d")]
		public static readonly Property<decimal?> ItemQtyProperty = P<DayInStockViewModel>.Register(e => e.ItemQty);

        public decimal? ItemQty
        {
            get { return this.GetProperty(ItemQtyProperty); }
            set { this.SetProperty(ItemQtyProperty, value); }
        }

        [Label("收货数量")]
        [FieldSetting("收货数量", FieldArea.DataArea, 3, CellFormat = "d")]
		public static readonly Property<decimal?> CollectQtyProperty = P<DayInStockViewModel>.Register(e => e.CollectQty);

        public decimal? CollectQty
        {
            get { return this.GetProperty(CollectQtyProperty); }
            set { this.SetProperty(CollectQtyProperty, value); }
        }

        /// <summary>
        /// ColumIndex has no FieldSetting, so unlike the fields above it is not given a report area
        /// by an attribute.
        /// </summary>
        [Label("列顺序")]
		public static readonly Property<int> ColumIndexProperty = P<DayInStockViewModel>.Register(e => e.ColumIndex);

        public int ColumIndex
        {
            get { return this.GetProperty(ColumIndexProperty); }
            set { this.SetProperty(ColumIndexProperty, value); }
        }

        /// <summary>
        /// Links the row back to the criteria object that describes its query.
        /// </summary>
        [Label("查询块")]
		public static readonly Property<DayInStockViewModelCriteria> CriteriaProperty = P<DayInStockViewModel>.Register(e => e.Criteria);

        public DayInStockViewModelCriteria Criteria
        {
            get { return this.GetProperty(CriteriaProperty); }
            set { this.SetProperty(CriteriaProperty, value); }
        }
    }
}
