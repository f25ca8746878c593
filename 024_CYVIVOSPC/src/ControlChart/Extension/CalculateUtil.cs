/*
 * Computes the sample and population standard deviations of a sequence, treating null input as an
 * empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.ControlChart.Extension
{
    /// <summary>
    /// 统计计算
    /// </summary>
    public static class CalculateUtil
    {
        /// <summary>
        /// 样本标准差（除以 n - 1）；少于 2 个值时为 0
        /// </summary>
        public static double CalculateStdDev(IEnumerable<double> values)
        {
            // Materialising once lets Count, Average and Sum read the same values without
            // enumerating the source again.
            var list = values?.ToList() ?? new List<double>();
            // Fewer than two values returns 0 rather than dividing by zero. For {2,4,6}: mean 4,
            // squared deviations sum to 8, 8 / 2 = 4, √4 = 2.
            if (list.Count < 2) return 0;
            var avg = list.Average();
            return Math.Sqrt(list.Sum(v => (v - avg) * (v - avg)) / (list.Count - 1));
        }

        /// <summary>
        /// 总体标准差（除以 n）；没有值时为 0
        /// </summary>
        public static double CalculateStdDevP(IEnumerable<double> values)
        {
            var list = values?.ToList() ?? new List<double>();
            if (list.Count == 0) return 0;
            var avg = list.Average();
            // The same {2,4,6} gives √(8/3) ≈ 1.633 here.
            return Math.Sqrt(list.Sum(v => (v - avg) * (v - avg)) / list.Count);
        }
    }
}
