/*
 * Holds the query conditions for the report list, namely a scheme code, a scheme name and an
 * assignment date range, and hands itself whole to MrpAssignReportService to run the search.
 * MrpAssignReport names this type in its ConditionQueryType attribute.
 */
using CYVIVO.APS.Kitting.MrpAssignProjects;
using CYVIVO.APS.Kitting.MrpAssignReports.Services;
using CYVIVO.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.APS.Kitting.MrpAssignReports
{
    /// <summary>
    /// amrp查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("amrp查询条件")]
    public class MrpAssignReportCriteria : Criteria
    {
        /// <summary>
        /// 方案编码
        /// </summary>
        [Label("MRP方案编码")]
        public static readonly Property<string> MrpCodeProperty = P<MrpAssignReportCriteria>.Register(e => e.MrpCode);
        /// <summary>
        /// 方案名称
        /// </summary>
        [Label("MRP方案名称")]
        public static readonly Property<string> MrpNameProperty = P<MrpAssignReportCriteria>.Register(e => e.MrpName);
        /// <summary>
        /// 展算时间
        /// </summary>
        [Label("分配时间")]
        public static readonly Property<DateRange> AssignTimeProperty = P<MrpAssignReportCriteria>.Register(e => e.AssignTime);
        /// <summary>
        /// 方案编码
        /// </summary>
        public string MrpCode
        {
            // Neither MrpCode nor MrpName is a property of MrpAssignReport, which holds AssignName
            // and a reference to its project instead.
            get { return this.GetProperty(MrpCodeProperty); }
            set { this.SetProperty(MrpCodeProperty, value); }
        }
        /// <summary>
        /// 方案名称
        /// </summary>
        public string MrpName
        {
            // A plain string condition; an empty or null value is passed through unchanged.
            get { return this.GetProperty(MrpNameProperty); }
            set { this.SetProperty(MrpNameProperty, value); }
        }
        /// <summary>
        /// 展算时间
        /// </summary>
        public DateRange AssignTime
        {
            // A DateRange here, set against the single DateTime AssignTime held on
            // MrpAssignReport.
            get { return this.GetProperty(AssignTimeProperty); }
            set { this.SetProperty(AssignTimeProperty, value); }
        }
        /// <summary>
        /// Does no filtering itself: it resolves MrpAssignReportService from AppRuntime.Service on
        /// each call and returns whatever EntityList QueryDatas produces for this criteria object.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<MrpAssignReportService>().QueryDatas(this);
        }
    }
}
