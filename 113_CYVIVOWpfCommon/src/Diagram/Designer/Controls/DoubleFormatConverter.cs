/*
 * One-way converter that shows a double rounded to a whole number.
 */
using System;
using System.Windows.Data;
namespace CYVIVO.Wpf.Common.Diagram.Designer.Controls
{
    public class DoubleFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Math.Round rounds halves to even (2.5 becomes 2, 3.5 becomes 4); value must be a
            // boxed double.
            return System.Math.Round((double)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
