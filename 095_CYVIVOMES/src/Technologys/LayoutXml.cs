/*
 * Reads and writes layout attributes as culture-invariant text, so numbers round-trip the same on
 * any locale. A missing or unparsable attribute reads back as null, or as the given default for
 * enums.
 */
using System;
using System.Globalization;
using System.Xml.Linq;

namespace CYVIVO.Tech.Routings.Technologys
{
    /// <summary>
    /// 工艺路线图布局的属性读写（不随区域设置变化）
    /// </summary>
    internal static class LayoutXml
    {
        internal static XElement Set(XElement xe, string name, object value)
        {
            if (value == null) return xe;
            // Numbers and enums are IFormattable and use the invariant culture, so 1.5 is written
            // as "1.5" and never "1,5". bool is not IFormattable and is written as True or False,
            // which bool.TryParse in GetBool accepts.
            var text = value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
            xe.SetAttributeValue(name, text);
            return xe;
        }

        internal static string Get(XElement xe, string name) => xe.Attribute(name)?.Value;

        internal static bool? GetBool(XElement xe, string name)
            => bool.TryParse(Get(xe, name), out var v) ? v : (bool?)null;

        internal static int? GetInt(XElement xe, string name)
            => int.TryParse(Get(xe, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : (int?)null;

        internal static double? GetDouble(XElement xe, string name)
            => double.TryParse(Get(xe, name), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : (double?)null;

        internal static decimal? GetDecimal(XElement xe, string name)
            => decimal.TryParse(Get(xe, name), NumberStyles.Number, CultureInfo.InvariantCulture, out var v) ? v : (decimal?)null;

        /// <summary>
        /// Parsing ignores case, and Enum.TryParse also accepts a numeric string.
        /// </summary>
        internal static T GetEnum<T>(XElement xe, string name, T defaultValue) where T : struct
            => Enum.TryParse<T>(Get(xe, name), true, out var v) ? v : defaultValue;
    }
}
