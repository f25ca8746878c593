/*
 * Formats decimals for display with at most five fraction digits; other values, and all
 * ConvertBack input, pass through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DevExpress.Xpf.Grid;

namespace CYVIVO.Wpf.MES.ProductionNotes.Converters
{
    /// <summary>
    /// 用于控制decimal的格式
    /// </summary>
    class DecimalFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is decimal)
            {
                var obj = (decimal)value;
                // Uses the current culture; trailing zeros drop and extra places round, so
                // 12.500000 gives "12.5" and 1.234567 gives "1.23457".
                return (obj.ToString("0.#####"));
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

    }
}
