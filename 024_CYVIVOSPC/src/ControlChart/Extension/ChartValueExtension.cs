/*
 * Small helpers on numbers: rounding a double to a digit count, rounding to int, boxing a decimal,
 * and forwarding digit detection to ChartDataBase. That last one also sets the per-thread Digits
 * as a side effect.
 */
using System;
using System.Collections.Generic;
using CYVIVO.ControlChart.SpcUtils;

namespace CYVIVO.ControlChart.Extension
{
    /// <summary>
    /// 图表数值的扩展
    /// </summary>
    public static class ChartValueExtension
    {
        /// <summary>
        /// 按小数位数四舍五入（中点远离零），例如 1.245.ToFixed(2) = 1.25
        /// </summary>
        public static double ToFixed(this double value, int digits)
        {
            // NaN and infinities are returned unchanged before any rounding.
            if (double.IsNaN(value) || double.IsInfinity(value)) return value;
            // Digits are clamped to 0..15, the range Math.Round accepts; 20 rounds to 15 places
            // and −1 to whole numbers.
            return Math.Round(value, Math.Max(0, Math.Min(15, digits)), MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 转为整数（四舍五入）
        /// </summary>
        public static int ToInt(this double value)
        {
            // Convert.ToInt32 throws OverflowException for values outside the int range.
            return Convert.ToInt32(Math.Round(value, MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// 装箱为 object
        /// </summary>
        public static object ToObject(this decimal value)
        {
            return value;
        }

        /// <summary>
        /// 一组数值中最大的小数位数，并设为当前的 ChartDataBase.Digits
        /// </summary>
        public static int GetMaxDigitsDouble(this List<double> values)
        {
            // Calling this changes ChartDataBase.Digits for the current thread, not just the
            // return value.
            return ChartDataBase.GetMaxDigitsDouble(values);
        }
    }
}
