/*
 * Holds the query conditions and tabular result of the daily planned output report, plus a row
 * type for one task's output on one date.
 */
using System;
using System.Data;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Simulations.ReportViewModels
{
    /// <inheritdoc />
    [Serializable]
    [RootEntity]
    [Label("日计划产量分析报表")]
    [ConditionQueryType(typeof(PlanOutPutDailyCriteria))]
    public class PlanOutPutViewModel : ViewModel
    {
        /// <summary>查询条件</summary>
        [Label("查询条件")]
        public static readonly Property<PlanOutPutDailyCriteria> CriteriaProperty = P<PlanOutPutViewModel>.Register(e => e.Criteria);

        ///<summary> 日计划产量分析报表</summary>
        public DataTable PlanOutPutList { get; set; }

        /// <summary>  查询条件</summary>
        public PlanOutPutDailyCriteria Criteria
        {
            // Reads and writes through the registered managed property, so changes go through the
            // property system rather than a plain field.
            get { return GetProperty(CriteriaProperty); }
            // Stores the criteria object through CriteriaProperty.
            set { SetProperty(CriteriaProperty, value); }
        }
    }

    /// <summary>
    /// One row of daily output: the quantity a plan task produces for a process tech order on a
    /// given production date.
    /// </summary>
    public class DailyOutPut
    {
        public string PlanTaskId { get; set; }
        public double ProcessTechOrderId { get; set; }
        public DateTime ProductionDate { get; set; }
        public decimal Qty { get; set; }
    }
}
