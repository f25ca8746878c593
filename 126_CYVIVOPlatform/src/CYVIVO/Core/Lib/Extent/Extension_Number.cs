using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace CYVIVO.Core.Lib.Extent
{
    /// <summary>
    /// 数值与查询文本的转换：空值、DBNull、空白串和无法识别的文本按缺省值处理
    /// </summary>
    public static class Extension_Number
    {
        private static bool IsBlank(object value)
            => value == null || value is DBNull || value is string s && string.IsNullOrWhiteSpace(s);

        private static bool TryDecimal(object value, out decimal result)
        {
            result = 0m;
            if (IsBlank(value)) return false;
            // Invariant culture is tried first, and NumberStyles.Any allows thousands separators,
            // so "1,5" parses as 15. The current culture is tried only for strings that the
            // invariant rules reject.
            if (value is string s)
                return decimal.TryParse(s.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out result)
                    || decimal.TryParse(s.Trim(), NumberStyles.Any, CultureInfo.CurrentCulture, out result);
            // Non-string values go through Convert.ToDecimal. Format, cast and overflow failures
            // report false; any other exception propagates.
            try
            {
                result = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                return false;
            }
        }

        /// <summary>
        /// 转为 double；不能转换时为 <paramref name="defaultValue"/>
        /// </summary>
        public static double ToDouble(this object value, double defaultValue = 0d)
        {
            if (IsBlank(value)) return defaultValue;
            // Unlike TryDecimal, strings here get no current-culture retry; text the invariant
            // rules reject returns the default.
            if (value is string s)
                return double.TryParse(s.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out var d) ? d : defaultValue;
            try { return Convert.ToDouble(value, CultureInfo.InvariantCulture); }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException) { return defaultValue; }
        }

        /// <summary>
        /// 转为 decimal，<paramref name="decimals"/> 不小于 0 时四舍五入到这么多位小数（-1 表示不舍入）；不能转换时为 0
        /// </summary>
        public static decimal ToDecimal(this object value, int decimals = -1)
        {
            if (!TryDecimal(value, out var result)) return 0m;
            // Rounding sends midpoints away from zero: 2.345 with 2 decimals gives 2.35, and -2.5
            // with 0 decimals gives -3.
            return decimals >= 0 ? Math.Round(result, decimals, MidpointRounding.AwayFromZero) : result;
        }

        /// <summary>
        /// 转为 decimal?，<paramref name="decimals"/> 不小于 0 时四舍五入（-1 表示不舍入）；空值或不能转换时为 null
        /// </summary>
        public static decimal? ToNullDecimal(this object value, int decimals = -1)
        {
            // Unlike ToDecimal, a blank or unparseable value gives null rather than 0.
            if (!TryDecimal(value, out var result)) return null;
            return decimals >= 0 ? Math.Round(result, decimals, MidpointRounding.AwayFromZero) : result;
        }

        /// <summary>
        /// 转为 int（小数四舍五入）；不能转换时为 <paramref name="defaultValue"/>
        /// </summary>
        public static int ToInt32(this object value, int defaultValue = 0)
        {
            if (!TryDecimal(value, out var result)) return defaultValue;
            // The decimal is rounded before the cast, so "2.5" gives 3. A value beyond the int
            // range makes the explicit decimal-to-int conversion throw, and the default is
            // returned instead.
            try { return (int)Math.Round(result, MidpointRounding.AwayFromZero); }
            catch (OverflowException) { return defaultValue; }
        }

        /// <summary>
        /// 有值元素的平均值；没有有值的元素时为 null
        /// </summary>
        public static decimal? ToAvgValue(this IEnumerable<decimal?> values)
        {
            // Null elements are left out of both the sum and the count, so {1, null, 3} averages
            // to 2.
            var list = values?.Where(v => v.HasValue).Select(v => v.Value).ToList();
            return list == null || list.Count == 0 ? (decimal?)null : list.Average();
        }

        /// <summary>
        /// 平均值；集合为空时为 0
        /// </summary>
        public static decimal ToAvgValue(this IEnumerable<decimal> values)
        {
            var list = values?.ToList();
            // An empty or null sequence gives 0 instead of the exception Average throws on an
            // empty sequence.
            return list == null || list.Count == 0 ? 0m : list.Average();
        }

        /// <summary>
        /// 有值元素的平均值；没有有值的元素时为 null
        /// </summary>
        public static double? ToAvgValue(this IEnumerable<double?> values)
        {
            // Same rule as the decimal? overload: nulls are ignored, and no values at all gives
            // null.
            var list = values?.Where(v => v.HasValue).Select(v => v.Value).ToList();
            return list == null || list.Count == 0 ? (double?)null : list.Average();
        }

        /// <summary>
        /// 把用户输入的查询文本转为模糊查询的模式（用于 Contains，即 LIKE '%…%'）：
        /// 去掉首尾空白，“*”与中间的空白都表示任意多个字符（%）；空值为空串
        /// </summary>
        public static string ToFuzzyQuery(this string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return string.Empty;
            // Example: "  red  *cup" trims to "red  *cup". The star becomes %, giving "red  %cup",
            // and the whitespace run then becomes %, giving "red%%cup".
            var pattern = Regex.Replace(text.Trim().Replace('*', '%'), @"\s+", "%");
            // Runs of % are collapsed, so the example becomes "red%cup". A leading or trailing %
            // appears only if the trimmed input began or ended with *.
            return Regex.Replace(pattern, "%{2,}", "%");
        }
    }
}
