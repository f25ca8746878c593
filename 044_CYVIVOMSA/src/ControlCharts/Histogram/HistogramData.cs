/*
 * Holds one histogram bin as filled by HistogramCharts: its lower and upper bounds, its width, its
 * midpoint in GroupName and the count of samples in Value, all as decimals.
 */
using System;

using CYVIVO.ControlChart.SpcUtils;

namespace CYVIVO.MSA.ControlCharts.Histogram
{
    /// <summary>
    /// 直方图数据
    /// </summary>
    [Serializable]
    public class HistogramData : ChartData
    {
        public decimal GroupName
        {
            get;
            set;
        }
        public decimal Value
        {
            get;
            set;
        }

        public decimal Min
        {
            get;
            set;
        }
        public decimal Max
        {
            get;
            set;
        }
        public decimal Span
        {
            get;
            set;
        }
    }
}
