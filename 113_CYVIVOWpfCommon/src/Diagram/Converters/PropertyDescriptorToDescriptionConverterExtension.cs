/*
 * Binding converter that turns a PropertyDescriptor into its localized Description text for
 * labelling properties; being its own markup extension, it can be written inline in XAML without a
 * resource entry.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace CYVIVO.Wpf.Common.Diagram.Converters
{
    public class PropertyDescriptorToDescriptionConverterExtension : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = string.Empty;
            if (value is PropertyDescriptor)
            {
                str = (value as PropertyDescriptor).Description;
            }
            if (!str.IsNullOrWhiteSpace())
            {
                return str.L10N();
            }
            // Input that is not a descriptor, or a descriptor with a blank description, passes
            // through unchanged.
            return value;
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
