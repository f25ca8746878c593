/*
 * Holds the query conditions for the sub-resource demand report: code and type filters, a
 * plan-date range and the list of leading column headers. The filters and the date range are
 * registered managed properties read and written through GetProperty and SetProperty. ColList is a
 * plain list with a default value.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.Scheduling.SubResourceDemandReports
{
    /// <summary>
    /// 副资源需求表报表查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("副资源需求表")]
    public class SubResourceDemandReportCriteria : Criteria
    {
        /// <summary>
        /// 副资源编码
        /// </summary>
        [Label("副资源编码")]
        public static readonly Property<string> SubResourceCodeProperty = P<SubResourceDemandReportCriteria>.Register(e => e.SubResourceCode);
        public string SubResourceCode
        {
            get { return GetProperty(SubResourceCodeProperty); }
            set { SetProperty(SubResourceCodeProperty, value); }
        }
        /// <summary>
        /// 副资源类型
        /// </summary>
        [Label("副资源类型")]
        public static readonly Property<string> SubResourceTypeProperty = P<SubResourceDemandReportCriteria>.Register(e => e.SubResourceType);
        public string SubResourceType
        {
            get { return GetProperty(SubResourceTypeProperty); }
            set { SetProperty(SubResourceTypeProperty, value); }
        }
        /// <summary>
        /// 计划时间
        /// </summary>
        [Label("计划时间")]
        public static readonly Property<DateRange> PlanDateProperty = P<SubResourceDemandReportCriteria>.Register(e => e.PlanDate);
        /// <summary>
        /// The report needs both ends of this range set and makes one column per day from the begin
        /// date to the end date inclusive, ignoring the time of day.
        /// </summary>
        public DateRange PlanDate
        {
            get { return GetProperty(PlanDateProperty); }
            set { SetProperty(PlanDateProperty, value); }
        }
        /// <summary>
        /// The report fills the first five cells of each row by position, so these entries must
        /// keep this count and order. The fifth header is the column that labels each row as
        /// demand, satisfied or difference.
        /// </summary>
        public List<string> ColList { get; set; } = new List<string> { "副资源编码", "副资源名称", "副资源类型", "算法类型", "数量类型" };
    }
}
