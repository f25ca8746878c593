/*
 * Defines one row of the daily outbound report. Each row holds the year, month, outbound date and
 * warehouse, three nullable quantity totals, a column-order value and the criteria that produced
 * it. Every value is stored through a static Property registered with
 * P<DayOutStockViewModel>.Register and is read or written only through GetProperty/SetProperty, so
 * the class keeps no C# backing fields. FieldSetting attributes place fields in the row, column or
 * data area, and their index orders them within that area: Year 0, Month 1 and OutStockDate 2 in
 * rows; Warehouse in columns; BillQty, ItemQty and DeliverQty 1 to 3 in data.
 */
using System;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.WMS.Statistics.Commons;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;


namespace CYVIVO.WMS.Statistics.DayOutStock
{
    /// <summary>
    /// 出库日报表。由&lt;dto&gt;节点类型 CYVIVO.WMS.Statistics.DayOutStock.DayOutStockViewModel组成。
    /// </summary>
    [Serializable]
    [RootEntity]
    public class DayOutStockViewModel: ViewModel
    {
        /// <summary>
        /// 年。
        /// </summary>
        [Label("年")]
        [FieldSetting("年", FieldArea.RowArea, 0)]
		public static readonly Property<int> YearProperty = P<DayOutStockViewModel>.Register<int>(e => e.Year);
        /// <summary>
        /// Year comes first in the row area, at index 0, ahead of Month and OutStockDate.
        /// </summary>
        public int Year
        {
            get 
			{
                // The value lives in the property store under YearProperty, and every accessor in
                // this class follows the same pattern.
                return GetProperty(YearProperty);
            }
            set
            {
                 SetProperty(YearProperty, value);
            }
        }

        /// <summary>
        /// 月。
        /// </summary>
        [Label("月")]
        [FieldSetting("月", FieldArea.RowArea, 1)]
		public static readonly Property<int> MonthProperty = P<DayOutStockViewModel>.Register<int>(e => e.Month);
        public int Month
        {
            get 
			{
                return GetProperty(MonthProperty);
            }
            set
            {
                 SetProperty(MonthProperty, value);
            }
        }

        /// <summary>
        /// 发货日期。
        /// </summary>
        [Label("发货日期")]
        [FieldSetting("发货日期", FieldArea.RowArea, 2)]
		public static readonly Property<DateTime> OutStockDateProperty = P<DayOutStockViewModel>.Register<DateTime>(e => e.OutStockDate);
        /// <summary>
        /// OutStockDate is the third row-area field, at index 2, so it sits under Year and Month in
        /// the row ordering.
        /// </summary>
        public DateTime OutStockDate
        {
            get 
			{
                return GetProperty(OutStockDateProperty);
            }
            set
            {
                 SetProperty(OutStockDateProperty, value);
            }
        }

        /// <summary>
        /// 发货仓库。
        /// </summary>
        [Label("发货仓库")]
        [FieldSetting("发货仓库", FieldArea.ColumnArea, 1, With=150, SummaryType = SummaryType.Custom)]
		public static readonly Property<string> WarehouseProperty = P<DayOutStockViewModel>.Register<string>(e => e.Warehouse);
        /// <summary>
        /// Warehouse is the only field placed in the column area, and it passes With=150 as given.
        /// </summary>
        public string Warehouse
        {
            get 
			{
                // SummaryType.Custom on this field means its summary is not one of the built-in
                // aggregate kinds.
                return GetProperty(WarehouseProperty);
            }
            set
            {
                 SetProperty(WarehouseProperty, value);
            }
        }

        /// <summary>
        /// 发货单数。
        /// </summary>
        [Label("发货单数")]
        [FieldSetting("发货单数", FieldArea.DataArea, 1, CellFormat = "d")]
		public static readonly Property<Nullable<decimal>> BillQtyProperty = P<DayOutStockViewModel>.Register<Nullable<decimal>>(e => e.BillQty);
        /// <summary>
        /// BillQty is nullable, so a row can carry no value instead of a zero; it is data-area
        /// field 1.
        /// </summary>
        public Nullable<decimal> BillQty
        {
            get 
			{
                return GetProperty(BillQtyProperty);
            }
            set
            {
                 SetProperty(BillQtyProperty, value);
            }
        }

        /// <summary>
        /// 发货品总数。
        /// </summary>
        [Label("发货品总数")]
        [FieldSetting("发货品总数", FieldArea.DataArea, 2, CellFormat = "d")]
		public static readonly Property<Nullable<decimal>> ItemQtyProperty = P<DayOutStockViewModel>.Register<Nullable<decimal>>(e => e.ItemQty);
        /// <summary>
        /// ItemQty is data-area field 2 and sits between BillQty and DeliverQty.
        /// </summary>
        public Nullable<decimal> ItemQty
        {
            get 
			{
                return GetProperty(ItemQtyProperty);
            }
            set
            {
                 SetProperty(ItemQtyProperty, value);
            }
        }

        /// <summary>
        /// 发货数量。
        /// </summary>
        [Label("发货数量")]
        [FieldSetting("发货数量", FieldArea.DataArea, 3, CellFormat = "d")]
		public static readonly Property<Nullable<decimal>> DeliverQtyProperty = P<DayOutStockViewModel>.Register<Nullable<decimal>>(e => e.DeliverQty);
        /// <summary>
        /// DeliverQty is data-area field 3, the last of the three quantity fields.
        /// </summary>
        public Nullable<decimal> DeliverQty
        {
            get 
			{
                return GetProperty(DeliverQtyProperty);
            }
            set
            {
                 SetProperty(DeliverQtyProperty, value);
            }
        }

        /// <summary>
        /// 列顺序。
        /// </summary>
        [Label("列顺序")]
		public static readonly Property<int> ColumIndexProperty = P<DayOutStockViewModel>.Register<int>(e => e.ColumIndex);

        /// <summary>
        /// ColumIndex has a Label but no FieldSetting, so the attributes do not place it in any
        /// area.
        /// </summary>
        public int ColumIndex
        {
            get 
			{
                return GetProperty(ColumIndexProperty);
            }
            set
            {
                 SetProperty(ColumIndexProperty, value);
            }
        }

        /// <summary>
        /// 查询块。
        /// </summary>
        [Label("查询块")]
		public static readonly Property<DayOutStockViewModelCriteria> DayOutStockViewModelCriteriaProperty = P<DayOutStockViewModel>.Register<DayOutStockViewModelCriteria>(e => e.DayOutStockViewModelCriteria);
        /// <summary>
        /// This property links the row back to the query object defined in
        /// DayOutStockViewModelCriteria, as a registered property like the others.
        /// </summary>
        public DayOutStockViewModelCriteria DayOutStockViewModelCriteria
        {
            get
            {
                return GetProperty(DayOutStockViewModelCriteriaProperty);
            }
            set
            {
                // Setting this property only replaces the stored reference; the row's other values
                // are not recomputed.
                SetProperty(DayOutStockViewModelCriteriaProperty, value);
            }
        }
    }
}
