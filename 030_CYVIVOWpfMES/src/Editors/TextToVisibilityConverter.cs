/*
 * One-way converter that shows an element only when its bound value has text. Null and values
 * whose string form is empty map to Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace CYVIVO.Wpf.MES.Editors
{
    public class TextToVisibilityConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // A null value is checked first, before ToString, so nothing is called on null.
            if (value == null) return Visibility.Collapsed;
            return value.ToString().IsNullOrEmpty() ? Visibility.Collapsed : Visibility.Visible;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Converting back throws, so bindings that use this converter must be one-way.
            throw new NotSupportedException();
        }
    }
}
