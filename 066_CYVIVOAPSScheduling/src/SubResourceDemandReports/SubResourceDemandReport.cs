/*
 * View model for the sub-resource demand report: the query criteria are a registered property,
 * read and written through the framework's property store and tied to the report by
 * ConditionQueryType, while the result rows sit in a plain DataTable auto-property outside that
 * store.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Scheduling.SubResourceDemandReports
{
    /// <summary>
    /// 副资源需求表ViewModel类
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(SubResourceDemandReportCriteria))]
    [Label("副资源需求表")]
    public class SubResourceDemandReport : ViewModel
    {
        /// <summary>
        /// 查询条件
        /// </summary>
        [Label("查询条件")]
        public static readonly Property<SubResourceDemandReportCriteria> CriteriaProperty = P<SubResourceDemandReport>.Register(e => e.Criteria);

        /// <summary>
        /// 查询结果集
        /// </summary>
        public System.Data.DataTable SubResourceDemandReportList { get; set; }

        /// <summary>
        /// 查询条件
        /// </summary>
        public SubResourceDemandReportCriteria Criteria
        {
            get { return this.GetProperty(CriteriaProperty); }
            set { this.SetProperty(CriteriaProperty, value); }
        }
    }
}
