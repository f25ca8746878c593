/*
 * Maps a bound boolean to a Visibility: true shows the element and false collapses it. It converts
 * one way only, and as a markup extension it is used inline in XAML.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using CYVIVO.MES.WIP.Reworks;

namespace CYVIVO.Wpf.MES.WIP.RepairCollections
{
    public class IsUnboundConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws if the bound value is null or not a bool.
            bool model = (bool)value;
            if (model == true)
                return Visibility.Visible;
            else
                return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();

        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning this lets the converter be written inline in a binding without being
            // declared as a resource.
            return this;
        }
    }
}
