/*
 * Carries box-plot data as serializable types: each BoxChartData holds one field's low, quartiles,
 * median, high and mean, plus separate lists of mild and extreme outliers. Nothing here computes
 * these values; whoever builds the chart fills them.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.MSA.GrrAnalysis.ControlCharts
{
    [Serializable]
    public class BoxChart
    {
        public List<BoxChartData> Datas { get; set; }
    }

    [Serializable]
    public class BoxChartData
    {
        public String Field { get; set; }
        public Double Low { get; set; }
        public Double Q1 { get; set; }
        public Double Median { get; set; }
        public Double Q3 { get; set; }
        public Double High { get; set; }
        public Double Average { get; set; }
        public List<double> MildOutlierDatas { get; set; }
        public List<double> ExtremeOutlierDatas { get; set; }
    }
}
