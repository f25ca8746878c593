/*
 * Two one-way converters turn a loaded flag into layout values, one into Visibility and one into a
 * column span. Both read the flag by parsing the value's string form as a boolean.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CYVIVO.Wpf.MES.Editors
{
    public class IsLoadItemToVisibilyConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // A null value, or text that does not parse as a boolean, leaves isLoad false. For
            // example, "True" gives Collapsed, while null or "abc" gives Visible.
            var isLoad = false;
            bool.TryParse(value?.ToString(), out isLoad);
            return isLoad ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class IsLoadItemToColumnSpanConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Uses the same parsing as the visibility converter. True gives a span of 2, and
            // false, null or unparsable input gives 1.
            var isLoad = false;
            bool.TryParse(value?.ToString(), out isLoad);
            return isLoad ? 2 : 1;
        }

        /// <summary>
        /// Binding back is not supported, so this converter only works in one-way bindings.
        /// </summary>
        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
