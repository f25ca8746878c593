/*
 * One-way WPF converter, usable inline as a XAML markup extension, that turns a boolean flag into
 * visibility: true shows the element and false collapses it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace CYVIVO.Wpf.MES.WIP.Reworks
{
    public class IsUnboundConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing requires a bool, so null or any other type throws rather than giving
            // Collapsed.
            bool isUnbound = (bool)value;
            if (isUnbound)
                return Visibility.Visible;
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
