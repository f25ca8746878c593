/*
 * Holds what a single-sample bias analysis returns and serializes into the result record:
 * histograms of the raw readings and of their deviations, plus the bias statistics.
 */
using CYVIVO.MSA.Algorithms.BiasSingle;
using CYVIVO.MSA.ControlCharts.Histogram;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MSA.DeviationAnalysis.ViewModels
{
    [Serializable]
    [Label("偏倚分析独立件后台返回ViewModel")]
    public class DeviationAnalysisSingleChartsViewModel
    {
        public HistogramCharts ObservedValueChart { get; set; }

        public HistogramCharts BiasChart { get; set; }

        public DataBiasSingle DataBiasSingle { get; set; }
    }
}
