/*
 * Response object for a GRR average-and-range analysis: the values as a string, X-bar/R control
 * charts per sample group, a line chart, the calculation result and two box charts, one grouped by
 * sample and one by person.
 */
using System;
using CYVIVO.ControlChart.ChartDatas.SpcXBarRCharts;
using CYVIVO.ControlChart.ChartDatas.SpcLineCharts;
using Newtonsoft.Json;
using CYVIVO.MSA.Algorithms.GrrRange;
using Newtonsoft.Json.Linq;
using CYVIVO.MSA.GrrAnalysis.ControlCharts;
using System.ComponentModel.DataAnnotations;
using CYVIVO.ObjectModel;

namespace CYVIVO.MSA.GrrAnalysis.ViewModels
{
    [Label("GRR分析均值极差法后台返回ViewModel")]
    [Serializable]
    public class GrrAnalysisXbarRChartsViewModel
    {     
        public String ValueData { get; set; }
        public SpcSampleGroupCharts XbarR { get; set; }
        public LineChart LineChart { get; set; }
        public DataGrrXbarR DataGrrXbarR { get; set; }
        public BoxChart BoxChartBySample { get; set; }
        public BoxChart BoxChartByPerson { get; set; }
    }
}
