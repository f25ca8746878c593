/*
 * Defines the shared base row for rate reports. It holds a period given by Year, Month, Week and
 * Day, the nullable Total, Qty and Rate figures, and a RateReportType. Rows of different report
 * kinds can share one table, and subclasses such as the item offline rate row add their own
 * references. The config maps every registered property to the QMS_RATE_REPORT table with phantoms
 * enabled.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;

namespace CYVIVO.QMS.WorkBench.Common
{
    [Serializable]
    [RootEntity]
    [Label("报表数据来源基础表")]
    public class PrepareDataForRateReport : DataEntity
    {
        [Label("年")]
        public static readonly Property<int> YearProperty = P<PrepareDataForRateReport>.Register(e => e.Year);
        public int Year
        {
            get { return GetProperty(YearProperty); }
            set { SetProperty(YearProperty, value); }
        }
        [Label("月")]
        public static readonly Property<int> MonthProperty = P<PrepareDataForRateReport>.Register(e => e.Month);
        public int Month
        {
            get { return GetProperty(MonthProperty); }
            set { SetProperty(MonthProperty, value); }
        }

        /// <summary>
        /// Week and Day are plain ints, so a row that never sets them reads 0 rather than null.
        /// </summary>
        [Label("周")]
        public static readonly Property<int> WeekProperty = P<PrepareDataForRateReport>.Register(e => e.Week);
        public int Week
        {
            get { return GetProperty(WeekProperty); }
            set { SetProperty(WeekProperty, value); }
        }

        [Label("日")]
        public static readonly Property<int> DayProperty = P<PrepareDataForRateReport>.Register(e => e.Day);
        public int Day
        {
            get { return GetProperty(DayProperty); }
            set { SetProperty(DayProperty, value); }
        }
        /// <summary>
        /// Total, Qty and Rate are double?, so a missing figure stays null instead of reading as 0.
        /// Nothing here derives Rate from Qty and Total; it holds whatever the writer stores.
        /// </summary>
        [Label("总数")]
        public static readonly Property<double?> TotalProperty = P<PrepareDataForRateReport>.Register(e => e.Total);
        public double? Total
        {
            get { return GetProperty(TotalProperty); }
            set { SetProperty(TotalProperty, value); }
        }
        [Label("数量")]
        public static readonly Property<double?> QtyProperty = P<PrepareDataForRateReport>.Register(e => e.Qty);
        public double? Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        [Label("比率")]
        public static readonly Property<double?> RateProperty = P<PrepareDataForRateReport>.Register(e => e.Rate);
        public double? Rate
        {
            get { return GetProperty(RateProperty); }
            set { SetProperty(RateProperty, value); }
        }

        /// <summary>
        /// Rows of different report kinds sit in the same table, so queries need to filter on this
        /// value to avoid mixing them.
        /// </summary>
        [Label("报表类型")]
        public static readonly Property<RateReportType> RateReportTypeProperty = P<PrepareDataForRateReport>.Register(e => e.RateReportType);
        public RateReportType RateReportType
        {
            get { return GetProperty(RateReportTypeProperty); }
            set { SetProperty(RateReportTypeProperty, value); }
        }
    }

    class PrepareDataForRateReportConfig : EntityConfig<PrepareDataForRateReport>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("QMS_RATE_REPORT").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
