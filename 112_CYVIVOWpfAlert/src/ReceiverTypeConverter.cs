/*
 * One-way WPF converter that turns a ReceiverType into its display label through ToLabel.
 * Converting back throws NotSupportedException.
 */
using CYVIVO.Alert;
using System;
using System.Globalization;
using System.Windows.Data;

namespace CYVIVO.Wpf.Alert
{
    [ValueConversion(typeof(ReceiverType),typeof(string))]
    public class ReceiverTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing fails with an exception for null or any value that is not a ReceiverType.
            var item = (ReceiverType)value;
            return item.ToLabel();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
