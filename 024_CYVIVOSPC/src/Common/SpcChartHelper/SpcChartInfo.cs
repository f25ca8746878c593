/*
 * Serializable data holders that bundle a control chart with its definition, rule settings,
 * standard value and sample lists, plus the settings for a chart query. SpcChartViewInfo can be
 * cloned. The other classes only hold data.
 */
using CYVIVO.ControlChart.ChartDatas;
using CYVIVO.ControlChart.SpcUtils;
using CYVIVO.SPC.ControlChartDefinitions;
using CYVIVO.SPC.ControlChartRules;
using CYVIVO.SPC.SpcCharts.ViewModels;
using System;
using System.Collections.Generic;

namespace CYVIVO.SPC.Common.SpcChartHelper
{
    /// <summary>
    /// Both sample lists start empty and every other reference starts null, so readers can
    /// enumerate the lists without a null check.
    /// </summary>
    [Serializable]
    public class SpcChartInfo
    {
        public SpcChartBase Chart { get; set; } = null;
        public List<NgSample> TakeRecordSampleDatas { get; set; } = new List<NgSample>();
        public List<ExceedRuleSample> ExceedRuleSampleDatas { get; set; } = new List<ExceedRuleSample>();
        public ControlChartDefinition ChartDefinition { get; set; } = null;
        public SimpleControlChartRule Rule { get; set; } = null;
        public SpcStandardValue StandardValue { get; set; } = null;
    }

    /// <summary>
    /// Carries four rule settings, each nullable and null by default.
    /// </summary>
    [Serializable]
    public class SimpleControlChartRule
    {
        public int? SubGroupSize { get; set; } = null;
        public string Type { get; set; } = null;
        public int? HistogramGroups { get; set; } = null;
        public EstimateStdDeviation? EstimateStdDeviation { get; set; } = null;
    }

    [Serializable]
    public class SimpleControlChartDefinition
    {
        public SimpleControlChartRule Rule { get; set; } = null;
    }

    [Serializable]
    public class SpcChartViewInfo : ICloneable
    {
        public SpcChartBase Chart { get; set; } = null;
        public string ChartType { get; set; } = null;
        /// <summary>
        /// Unlike in SpcChartInfo, these lists have no initializer and stay null until they are
        /// assigned.
        /// </summary>
        public List<NgSample> TakeRecordSampleDatas { get; set; }
        public List<ExceedRuleSample> ExceedRuleSampleDatas { get; set; }
        public ControlChartDefinition ChartDefinition { get; set; } = null;
        public SimpleControlChartRule Rule { get; set; } = null;
        public SpcStandardValue StandardValue { get; set; } = null;

        /// <summary>
        /// Copies only Chart, ChartType, Rule and StandardValue by assignment. Both sample lists
        /// and ChartDefinition stay null in the copy.
        /// </summary>
        public object Clone()
        {
            return new
                SpcChartViewInfo()
                {
                    Chart = this.Chart,
                    ChartType = this.ChartType,
                    Rule = this.Rule,
                    StandardValue = this.StandardValue
                };
        }
    }






    [Serializable]
    public class SpcQueryInfo
    {
        /// <summary>
        /// Defaults to true. The other flags and numbers start at false, zero or null.
        /// </summary>
        public bool IsNewRequest { get; set; } = true;
        public SpcChartCriteria ChartCriteria { get; set; }
        public Dictionary<object, object> QueryValues { get; set; }
        public CustomVariablesViewModel CustomVariables { get; set; }       
        public bool VisibleRejectPoint { get; set; }
        public DateTime? MouseLocalSampleTime { get; set; }
        public int MouseLocal { get; set; }
        public int ChartMaximum { get; set; }
        public int UpdateScale { get; set; }
    }

}
