/*
 * Gathers string helpers: null and blank tests, splitting into typed lists, several names for
 * string.Format, lookups of translated text through L10nManager, and tolerant conversions to
 * values and ID lists. The L10n methods all go through L10nManager.Translate; L10nFormat adds
 * formatting that does not throw on mismatched arguments. ConvertOrDefault reuses
 * ObjectExtension.ConvertTo with errors ignored.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CYVIVO.Localization;

namespace System
{
    /// <summary>
    /// 字符串扩展
    /// </summary>
    public static class StringExtension
    {
        public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);

        public static bool IsNotEmpty(this string value) => !string.IsNullOrEmpty(value);

        /// <summary>
        /// 按分隔符拆开文本（去掉空项），每一项转换为 T
        /// </summary>
        public static List<T> ToList<T>(this string value, char separator)
            => string.IsNullOrEmpty(value) ? new List<T>()
                : value.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries).Select(s => (T)Convert.ChangeType(s, typeof(T), CultureInfo.InvariantCulture)).ToList();

        public static bool IsNullOrWhiteSpace(this string value) => string.IsNullOrWhiteSpace(value);

        /// <summary>
        /// Formats with the current culture and, unlike L10nFormat, throws FormatException when
        /// placeholders and arguments do not match.
        /// </summary>
        public static string FormatArgs(this string format, params object[] args) => string.Format(format, args);

        /// <summary>
        /// 用分隔符连接各字符串
        /// </summary>
        public static string Concat(IEnumerable<string> values, string separator) => string.Join(separator, values);

        /// <summary>
        /// 字符串不为 null 也不为空
        /// </summary>
        public static bool IsNotNullOrEmpty(this string value) => !string.IsNullOrEmpty(value);

        /// <summary>
        /// 与 <see cref="FormatArgs"/> 相同
        /// </summary>
        public static string FormatWith(this string format, params object[] args) => string.Format(format, args);

        /// <summary>
        /// 与 <see cref="FormatArgs"/> 相同
        /// </summary>
        public static string Formats(this string format, params object[] args) => string.Format(format, args);

        #region 多语言

        /// <summary>
        /// 多语言：返回文本在当前语言文化下的文本（没有译文时为原文）
        /// </summary>
        public static string L10N(this string text) => L10nManager.Translate(text);

        /// <summary>
        /// 与 <see cref="L10N"/> 相同
        /// </summary>
        public static string L10n(this string text) => L10nManager.Translate(text);

        /// <summary>
        /// 显示给用户的文本（消息等）：当前语言文化下的文本
        /// </summary>
        public static string Display(this string text) => L10nManager.Translate(text);

        /// <summary>
        /// 多语言格式化：先把格式串翻译为当前语言文化，再用参数格式化。
        /// 格式串与参数不符时不抛出格式异常，而在文本后附上参数，免得掩盖调用方要报告的消息。
        /// </summary>
        public static string L10nFormat(this string format, params object[] args)
        {
            var text = L10nManager.Translate(format);
            // With no arguments, the translated text is returned unformatted, so literal braces in
            // it are left as they are.
            if (text == null || args == null || args.Length == 0) return text;
            try
            {
                return string.Format(CultureInfo.CurrentCulture, text, args);
            }
            catch (FormatException)
            {
                // For example, a translated "Saved {0} of {1}" with the single argument 3 fails to
                // format and becomes "Saved {0} of {1} (3)"; null arguments appear as empty items.
                return text + " (" + string.Join(", ", args.Select(a => a?.ToString())) + ")";
            }
        }

        /// <summary>
        /// 与 <see cref="L10nFormat"/> 相同
        /// </summary>
        public static string L10NFormat(this string format, params object[] args) => L10nFormat(format, args);

        #endregion

        /// <summary>
        /// 把字符串转换为指定的类型，为空或无法转换时返回默认值
        /// </summary>
        public static T ConvertOrDefault<T>(this string value, T defaultValue = default)
        {
            if (string.IsNullOrWhiteSpace(value)) return defaultValue;
            // Errors are ignored here, so ConvertOrDefault("abc", 0) for an int returns 0 instead
            // of throwing.
            return value.ConvertTo(defaultValue, true);
        }

        /// <summary>
        /// 把以逗号（或分号）分隔的Id串转换为Id列表，忽略空项与无法转换的项
        /// </summary>
        public static List<double> ToIdList(this string value)
        {
            var result = new List<double>();
            if (string.IsNullOrWhiteSpace(value)) return result;
            // ASCII and full-width commas and semicolons all separate items, so "1, 2；x;3" yields
            // 1, 2 and 3, and the non-numeric x is skipped.
            foreach (var part in value.Split(new[] { ',', ';', '，', '；' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // The invariant culture and NumberStyles.Float accept "1.5" and "1e3" but not
                // thousands separators.
                if (double.TryParse(part.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var id))
                    result.Add(id);
            }
            return result;
        }
    }
}
