/*
 * Holds what an XbarR bias analysis returns and serializes into the result record: histograms of
 * the readings and of their deviations, the bias statistics, and the XbarR control chart.
 */
using CYVIVO.ControlChart.ChartDatas.SpcLineCharts;
using CYVIVO.MSA.Algorithms.BiasXbarR;
using CYVIVO.MSA.ControlCharts.Histogram;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MSA.DeviationAnalysis.ViewModels
{
    [Serializable]
    [Label("偏倚分析XbarR后台返回ViewModel")]
    public class DeviationAnalysisXbarRChartsViewModel
    {
        public HistogramCharts ObservedValueChart { get; set; }

        public HistogramCharts BiasChart { get; set; }
        public DataBiasXbarR DataBiasXbarR { get; set; }
        public SpcSampleGroupCharts XbarR { get; set; }
    }
}
