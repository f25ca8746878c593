/*
 * Picks a background brush for a ConfirmResult: red for NG, green for OK and gray for anything
 * else, including null or a value of another type.
 */
using CYVIVO.MES.ProduceConfirms.Enum;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace CYVIVO.Wpf.MES.ProductionNotes.Converters;

internal class ConfirmResultColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // 默认值为 灰色
        var result = (Brush)new SolidColorBrush(System.Windows.Media.Colors.Gray);

        if (value != null && value is ConfirmResult c)
        {
            // NG 背景为 红色
            if (c == ConfirmResult.NG)
            {
                result = new SolidColorBrush(System.Windows.Media.Colors.Red);
            }
            else if (c == ConfirmResult.OK)
            {
                result = new SolidColorBrush(System.Windows.Media.Colors.Green);
            }
            else
            {
                // 默认值为 灰色
                result = new SolidColorBrush(System.Windows.Media.Colors.Gray);
            }
        }
        return result;
    }

    /// <summary>
    /// Hands the brush back unchanged; no ConfirmResult is rebuilt from a color.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value;
    }
}
