using CYVIVO.ControlChart.ChartDatas.SpcLineCharts;
using CYVIVO.MSA.Algorithms.BiasXbarR;
using CYVIVO.MSA.ControlCharts.Histogram;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MSA.StabilityAnalysis.ViewModels
{
    /// <summary>
    /// 稳定性后台返回ViewModel
    /// </summary>
    [Serializable]
    [Label("稳定性后台返回ViewModel")]
    public class StabilityAnalysisChartsViewModel
    {
        /// <summary>
        /// 观测值直方图
        /// </summary>
        public HistogramCharts ObservedValueChart { get; set; }
        /// <summary>
        /// 线性偏倚直方图
        /// </summary>
        public HistogramCharts BiasChart { get; set; }
        /// <summary>
        /// 线性偏倚相关参数
        /// </summary>
        public DataBiasXbarR DataBiasXbarR { get; set; }
        /// <summary>
        /// 稳定性控制图
        /// </summary>
        public SpcSampleGroupCharts XbarR { get; set; }
    }
}
