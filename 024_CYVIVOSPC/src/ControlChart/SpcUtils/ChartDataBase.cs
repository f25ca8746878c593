/*
 * Tracks the number of decimal places used for results and offers decimal rounding helpers. Digit
 * detection converts each value to decimal, normalises away trailing zeros and counts the
 * characters after the point. GetMaxDigits then stores the largest count in a thread-static Digits
 * that later formatting reads. Detection must run before results are rounded, or the default of 2
 * applies.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CYVIVO.ControlChart.SpcUtils
{
    /// <summary>
    /// 图表/算法数据的基类：提供小数位数（Digits）的识别与按位数取整的工具。
    /// Digits 由 GetMaxDigitsDouble/GetMaxDigits 按本次计算的数据设定（每个线程各自一份），
    /// 之后的结果按它保留小数。
    /// </summary>
    [Serializable]
    public abstract class ChartDataBase
    {
        /// <summary>
        /// 默认的小数位数
        /// </summary>
        public const int DefaultDigits = 2;

        /// <summary>
        /// ThreadStatic gives each thread its own value. A field initializer would only run for the
        /// first thread, so the field is nullable and the getter supplies DefaultDigits when it is
        /// still null.
        /// </summary>
        [ThreadStatic]
        private static int? _digits;

        /// <summary>
        /// 当前计算使用的小数位数（取自最近一次识别的数据）
        /// </summary>
        public static int Digits
        {
            get { return _digits ?? DefaultDigits; }
            set { _digits = value; }
        }

        /// <summary>
        /// 一个数值的小数位数（按其不带多余零的十进制表示计算），例如 1.250 为 2，3 为 0
        /// </summary>
        public static int GetDigits(object value)
        {
            // Null, overflowing or unparsable values count as 0 digits.
            if (value == null) return 0;
            decimal d;
            try
            {
                // A double becomes a decimal with at most 15 significant digits, so 0.1 counts as
                // 1 digit rather than its long binary expansion.
                d = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            }
            catch (OverflowException)
            {
                return 0;
            }
            catch (FormatException)
            {
                return 0;
            }
            // Dividing by a 1 written with many trailing zeros normalises the decimal's scale, so
            // 1.250m prints as "1.25" and 3.00m as "3".
            var text = (d / 1.000000000000000000000000000000000m).ToString(CultureInfo.InvariantCulture);
            var index = text.IndexOf('.');
            // Counts the characters after the point: "1.25" has the point at 1 and length 4,
            // giving 4 − 1 − 1 = 2.
            return index < 0 ? 0 : text.Length - index - 1;
        }

        /// <summary>
        /// 一组数值中最大的小数位数，并设为当前的 Digits
        /// </summary>
        public static int GetMaxDigits(List<object> values)
        {
            // A null or empty list sets Digits to 0, not to DefaultDigits.
            var digits = values == null || values.Count == 0 ? 0 : values.Max(v => GetDigits(v));
            Digits = digits;
            return digits;
        }

        /// <summary>
        /// 一组 double 中最大的小数位数，并设为当前的 Digits
        /// </summary>
        public static int GetMaxDigitsDouble(List<double> values)
        {
            return GetMaxDigits(values?.Select(v => (object)v).ToList());
        }

        /// <summary>
        /// 按小数位数向上进位，例如 Ceiling(0.123, 2) = 0.13
        /// </summary>
        public static decimal Ceiling(decimal value, int digits)
        {
            var factor = GetFactor(digits);
            // Worked example: 0.123 at 2 digits uses factor 100, the ceiling of 12.3 is 13, giving
            // 0.13. Negative values move toward zero, so −0.123 gives −0.12.
            return Math.Ceiling(value * factor) / factor;
        }

        /// <summary>
        /// 该小数位数下的最小单位值，例如 2 位为 0.01
        /// </summary>
        public static decimal GetDigitMinValue(int digits)
        {
            return 1m / GetFactor(digits);
        }

        private static decimal GetFactor(int digits)
        {
            decimal factor = 1m;
            // Zero or negative digits leave the factor at 1, so GetDigitMinValue(0) is 1.
            for (int i = 0; i < digits; i++) factor *= 10m;
            return factor;
        }
    }
}
