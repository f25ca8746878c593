/*
 * Carries one result of the long-cycle item requirement analysis: the summary and detail
 * DataTables filled by APItemRequirementCriteria.Fetch, plus the criteria that produced them.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using System.Data;

namespace CYVIVO.APS.AdvancePlan.Simulations.ReportViewModels
{
    [RootEntity]
    [Serializable]
    [ConditionQueryType(typeof(APItemRequirementCriteria))]
    [Label("长周期物料需求分析")]
    public class APItemRequirementViewModel : ViewModel
    {
        public APItemRequirementViewModel()
        { }

        /// <summary>
        /// 需求量系统详细数据
        /// </summary>
        public DataTable RequirementDetailTable { get; set; }
        /// <summary>
        /// 需求量系统汇总数据
        /// </summary>
        public DataTable RequirementSummaryTable { get; set; }
        #region Properties
        /// <summary>
        /// Registered as a managed property, unlike the two tables, which are plain
        /// auto-properties; Fetch sets it to the criteria object itself.
        /// </summary>
        [Label("查询条件")]
        public static readonly Property<APItemRequirementCriteria> CriteriaProperty = P<APItemRequirementViewModel>.Register(e => e.Criteria);
        public APItemRequirementCriteria Criteria
        {
            get { return this.GetProperty(CriteriaProperty); }
            set { this.SetProperty(CriteriaProperty, value); }
        }

        #endregion
    }
}
