/*
 * Carries one production-schedule report view: the filter criteria the report was asked for, plus
 * a DataTable slot for the resulting rows. Only Criteria goes through the registered property
 * mechanism. The result table is a plain auto-property.
 */
using System;
using System.Data;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Scheduling.ProduceScheduleReports
{
    /// <summary>
    /// 生产排期报表
    /// 实体类文件
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(ProduceScheduleReportCriteria))]
    [Label(Name = "生产排期报表")]
    public class ProduceScheduleReport : ViewModel
    {
        #region 实体属性

        #region 查询列表
        /// <summary>
        /// 查询列表
        /// </summary>
        public DataTable ProduceScheduleReportList { get; set; }
        #endregion

        #region 查询条件
        /// <summary>
        /// 查询条件
        /// </summary>
        [Label(Name = "查询条件")]
        public static readonly Property<ProduceScheduleReportCriteria> CriteriaProperty = P<ProduceScheduleReport>.Register(e => e.Criteria);
        /// <summary>
        /// 查询条件
        /// </summary>
        public ProduceScheduleReportCriteria Criteria
        {
            // Reads and writes go through CriteriaProperty, the static registration above, rather
            // than through a backing field.
            get { return GetProperty(CriteriaProperty); }
            set { this.SetProperty(CriteriaProperty, value); }
        }
        #endregion

        #endregion
    }
}
