/*
 * A value converter that takes 60 off a height of 60 or more and passes smaller heights through
 * unchanged. For a non-negative input the result is therefore never negative.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace CYVIVO.Wpf.Common.Portals.Editors
{
    public class PanelConverterExtension : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value is converted to a double, with zero supplied as the default.
            var height = value.ConvertTo(0d);
            if (height < 60d)
            {
                // A height below 60 is returned as it is. For example, 50 gives 50, while 200 goes
                // to the else branch and gives 140.
                return height;
            }
            else
            {
                return height - 60d;
            }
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
