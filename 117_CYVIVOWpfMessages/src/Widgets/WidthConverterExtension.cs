/*
 * Subtracts a fixed margin of 25 from a bound width for one-way WPF bindings.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace CYVIVO.Wpf.Messages.Widgets
{
    public class WidthConverterExtension : MarkupExtension, IValueConverter
    {
        const int width = 25;
        /// <summary>
        /// Widths above 25 lose 25, so 100 becomes 75, while 20 is returned unchanged as 20.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var boundWidth = value.ConvertTo<double>(width);
            if (boundWidth > width)
                return boundWidth - width;
            return boundWidth;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported, so the converter only works for one-way bindings.
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning itself lets XAML use the converter inline as a markup extension, without
            // declaring it as a resource.
            return this;
        }
    }
}
