/*
 * Response object for a stability range analysis, carrying the values as a string and the X-bar/R
 * chart data; it holds data only.
 */
using CYVIVO.ControlChart.ChartDatas.SpcXBarRCharts;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel.DataAnnotations;
using CYVIVO.ObjectModel;

namespace CYVIVO.MSA.GrrAnalysis.ViewModels
{
    [Label("GRR分析极差法后台返回ViewModel")]
    [Serializable]
    public class StabilityAnalysisRangeChartsViewModel
    {

        public string ValueData { get; set; }
        public XBarRCharts DataStabilityRange { get; set; }
    }
}
