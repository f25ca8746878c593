/*
 * Carries line-chart data as serializable types, grouped as chart → sample groups → series. Each
 * series works out its range, mean and median once, in the constructor, and keeps the caller's
 * array as is, so changing that array later leaves the stored figures out of date.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace CYVIVO.MSA.GrrAnalysis.ControlCharts
{
    [Serializable]
    public class LineChart
    {
        public String Title { get; set; }
        public List<LineChartSampleGroup> SampleGroupDatas { get; set; }
    }


    [Serializable]
    public class LineChartSampleGroup
    {
        public String GroupName { get; set; }
        public List<LineChartSeries> Series { get; set; }
    }


    [Serializable]
    public class LineChartSeries
    {
        public LineChartSeries(double[] datas)
        {
            _datas = datas;
            // Max, Min and Average throw on an empty array, so each series needs at least one
            // value.
            R = datas.Max() - datas.Min();
            Avg = datas.Average();
            Median = GetMedian(datas);
        }

        public String Title { get; set; }
        public String Field { get; set; }
        public double Avg { get; }
        public double Median { get; }
        public double R { get; }

        private double[] _datas;
        public double[] Datas => _datas;


        /// <summary>
        /// Sorts a copy of the data and returns the middle value, or the mean of the two middle
        /// values when the count is even.
        /// </summary>
        private double GetMedian(double[] datas)
        {
            double median;
            var sortArray = datas.OrderBy(d => d).ToArray();
            if (sortArray.Count() % 2 == 0) // even number, return average of two middle values
            {
                // For sorted [1, 2, 3, 4]: indices 4/2−1 = 1 and (4+2)/2−1 = 2, so (2 + 3)/2 =
                // 2.5. For five values the odd branch picks index (5+1)/2−1 = 2.
                median = (sortArray[sortArray.Count() / 2 - 1] + sortArray[(sortArray.Count() + 2) / 2 - 1]) / 2;
            }
            else // odd number, return middle value
            {
                median = sortArray[(sortArray.Count() + 1) / 2 - 1];
            }
            return median;
        }

    }
}
