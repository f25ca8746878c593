/*
 * Converts between a semicolon-joined string and a list of values for WPF bindings. Convert splits
 * the text into a list, and ConvertBack joins any enumerable back into text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace CYVIVO.Wpf.QMS.Common.Converters
{
    /// <summary>
    /// 多选的值与文本互转：选中的各值以分号连成文本（如检验组的 Id “1;2”），文本按分号拆回各值。
    /// </summary>
    public class ListToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            if (string.IsNullOrEmpty(text)) return null;
            // Empty parts are dropped, so "1;;2;" gives the two items "1" and "2". The items stay
            // strings.
            return text.Split(';').Where(p => p.Length > 0).Cast<object>().ToList();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A string is checked before IEnumerable because a string is itself a sequence of
            // chars, so "1;2" would otherwise be joined as "1;;;2".
            if (value is string text) return text;
            if (value is IEnumerable items)
            {
                var parts = items.Cast<object>().Select(p => System.Convert.ToString(p, CultureInfo.InvariantCulture)).ToList();
                // An empty selection gives null, not an empty string.
                return parts.Count == 0 ? null : string.Join(";", parts);
            }
            return value == null ? null : System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
