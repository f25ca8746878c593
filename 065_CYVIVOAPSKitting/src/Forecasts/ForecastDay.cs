/*
 * Defines a stored root entity for one item's forecast quantity on one day, together with its
 * table mapping. The item is held as a reference id with an entity property layered on it. The row
 * stores year, month and week as separate integers alongside the full forecast date. Nothing here
 * derives them from ForecastDate, so whoever creates a row must keep them consistent with it. The
 * config maps all properties to one table and turns off both data sync and phantoms.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.Forecasts
{
    /// <summary>
    /// 日预测：某物料某一天的预测数量（由周、月预测分摊到天）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("日预测")]
    public class ForecastDay : DataEntity
    {
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ForecastDay>.RegisterRefId(e => e.ItemId);
        public double ItemId
        {
            // The untyped GetRefId result is cast to double here, where ShiftOverTime reads its id
            // through the generic form.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<ForecastDay>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        [Label("预测日期")]
        public static readonly Property<DateTime> ForecastDateProperty = P<ForecastDay>.Register(e => e.ForecastDate);
        public DateTime ForecastDate
        {
            get { return GetProperty(ForecastDateProperty); }
            set { SetProperty(ForecastDateProperty, value); }
        }

        [Label("年")]
        public static readonly Property<int> YearProperty = P<ForecastDay>.Register(e => e.Year);
        public int Year
        {
            get { return GetProperty(YearProperty); }
            set { SetProperty(YearProperty, value); }
        }

        [Label("月")]
        public static readonly Property<int> MonthProperty = P<ForecastDay>.Register(e => e.Month);
        public int Month
        {
            get { return GetProperty(MonthProperty); }
            set { SetProperty(MonthProperty, value); }
        }

        [Label("周")]
        public static readonly Property<int> WeekProperty = P<ForecastDay>.Register(e => e.Week);
        public int Week
        {
            get { return GetProperty(WeekProperty); }
            set { SetProperty(WeekProperty, value); }
        }

        [Label("预测数量")]
        public static readonly Property<decimal> QtyProperty = P<ForecastDay>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
    }

    class ForecastDayConfig : EntityConfig<ForecastDay>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_FORECAST_DAY").MapAllProperties();
            Meta.DisableDataSync();
            // DisablePhantoms is applied in addition to DisableDataSync, which neither SpecialTime
            // nor ShiftOverTime does.
            Meta.DisablePhantoms();
        }
    }
}
