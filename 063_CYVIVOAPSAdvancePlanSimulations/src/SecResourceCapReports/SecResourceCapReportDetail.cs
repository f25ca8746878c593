/*
 * Describes one day of a secondary resource's capacity: the usable amount, what order loadings
 * have already used and what is left. SecResourceCapReportDetailHelper builds these rows in
 * memory, one per calendar day of the report's date range.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.AdvancePlan.Simulations.SecResourceCapReports
{
    ///<summary>    
    /// 产能明细
    ///</summary>    
    [Serializable]
    [RootEntity]
    [Label("产能明细")]
    public class SecResourceCapReportDetail : ViewModel
    {
        #region 日期
        /// <summary>
        /// 日期
        /// </summary>
        [Label("日期")]
        public readonly static Property<DateTime> DateProperty = P<SecResourceCapReportDetail>.Register(e => e.Date);
        /// <summary>
        /// Midnight of the day, because the helper's loop variable is date-only.
        /// </summary>
        public DateTime Date
        {
            get { return GetProperty(DateProperty); }
            set { SetProperty(DateProperty, value); }
        }
        #endregion

        #region 每日可用产能
        /// <summary>
        /// 每日可用产能
        /// </summary>
        [Label("每日可用产能")]
        public readonly static Property<decimal> DailyUsableCapacityProperty = P<SecResourceCapReportDetail>.Register(e => e.DailyUsableCapacity);
        /// <summary>
        /// Same value on every day: UsableQty * StandardCapacity * (100 - wastage) / 100.
        /// </summary>
        public decimal DailyUsableCapacity
        {
            get { return GetProperty(DailyUsableCapacityProperty); }
            set { SetProperty(DailyUsableCapacityProperty, value); }
        }
        #endregion

        #region 已用产能
        /// <summary>
        /// 已用产能
        /// </summary>
        [Label("已用产能")]
        public readonly static Property<decimal> CapacityUsedProperty = P<SecResourceCapReportDetail>.Register(e => e.CapacityUsed);
        /// <summary>
        /// Sum of LoadingValue over the resource's order loadings whose LoadingDate falls on this
        /// day, or 0 when there are none.
        /// </summary>
        public decimal CapacityUsed
        {
            get { return GetProperty(CapacityUsedProperty); }
            set { SetProperty(CapacityUsedProperty, value); }
        }
        #endregion

        #region 剩余产能
        /// <summary>
        /// 剩余产能
        /// </summary>
        [Label("剩余产能")]
        public readonly static Property<decimal> CapacityLeftProperty = P<SecResourceCapReportDetail>.Register(e => e.CapacityLeft);
        /// <summary>
        /// Usable minus used, floored at 0, so an overload shows as 0 here; comparing CapacityUsed
        /// with DailyUsableCapacity reveals it.
        /// </summary>
        public decimal CapacityLeft
        {
            get { return GetProperty(CapacityLeftProperty); }
            set { SetProperty(CapacityLeftProperty, value); }
        }
        #endregion



    }
}
