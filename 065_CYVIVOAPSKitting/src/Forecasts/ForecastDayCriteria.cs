/*
 * Holds the filter values for a paged daily-forecast query and runs it. Callers set any of the
 * item, year, month or date-range properties, and Fetch passes the whole criteria object to the
 * resolved ForecastService's GetForecastDaysByPage, which decides how each value is applied. Every
 * value is kept in the registered property store and read or written through GetProperty and
 * SetProperty, not through backing fields.
 */
using System;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.Resources;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.APS.Common;
using CYVIVO.CSM;

namespace CYVIVO.APS.Kitting.Forecasts
{
    /// <summary>
    /// 预测订单按日查询条件
    /// </summary>
    [LabelAttribute("预测订单按日查询条件")]
    [Serializable]
    [QueryEntity]
    public class ForecastDayCriteria : Criteria
    {
        #region 属性

        /// <summary>
        /// 物料编码
        /// </summary>
        [LabelAttribute("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ForecastDayCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// The item code entered as a filter; whether it matches exactly or partly is decided by
        /// GetForecastDaysByPage, not here.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [LabelAttribute("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ForecastDayCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 开始年份
        /// </summary>
        [LabelAttribute("开始年份")]
        public static readonly Property<int> BeginYearProperty = P<ForecastDayCriteria>.Register(e => e.BeginYear);
        /// <summary>
        /// BeginYear and EndYear are non-nullable ints, so unlike Year and Month they cannot use
        /// null to mean no filter.
        /// </summary>
        public int BeginYear
        {
            get { return GetProperty(BeginYearProperty); }
            set { SetProperty(BeginYearProperty, value); }
        }

        /// <summary>
        /// 结束年份
        /// </summary>
        [LabelAttribute("结束年份")]
        public static readonly Property<int> EndYearProperty = P<ForecastDayCriteria>.Register(e => e.EndYear);
        public int EndYear
        {
            get { return GetProperty(EndYearProperty); }
            set { SetProperty(EndYearProperty, value); }
        }

        /// <summary>
        /// 年
        /// </summary>
        [LabelAttribute("年")]
        public static readonly Property<int?> YearProperty = P<ForecastDayCriteria>.Register(e => e.Year);
        /// <summary>
        /// Nullable, so a criteria with no year chosen can be told apart from one set to a specific
        /// year.
        /// </summary>
        public int? Year
        {
            get { return GetProperty(YearProperty); }
            set { SetProperty(YearProperty, value); }
        }

        /// <summary>
        /// 月
        /// </summary>
        [LabelAttribute("月")]
        public static readonly Property<int?> MonthProperty = P<ForecastDayCriteria>.Register(e => e.Month);
        public int? Month
        {
            get { return GetProperty(MonthProperty); }
            set { SetProperty(MonthProperty, value); }
        }

        /// <summary>
        /// 预测日期
        /// </summary>
        [LabelAttribute("预测日期")]
        public static readonly Property<DateRange> UpdateDateProperty = P<ForecastDayCriteria>.Register(e => e.ForecastDate);
        /// <summary>
        /// The date range is stored under UpdateDateProperty, so code that reads the property store
        /// by descriptor must use that field for ForecastDate.
        /// </summary>
        public DateRange ForecastDate
        {
            get { return GetProperty(UpdateDateProperty); }
            set { SetProperty(UpdateDateProperty, value); }
        }

        #endregion

        /// <summary>
        /// The query framework calls this to load results; the service receives this object itself,
        /// so every property set above reaches the query.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ForecastService>().GetForecastDaysByPage(this);
        }
    }
}
