/*
 * Turns a bound ReworkOperate value into a Visibility: the element is shown only for Repaired and
 * collapsed for any other value. It converts one way only, and as a markup extension it can be
 * used inline in XAML.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using CYVIVO.MES.WIP.Reworks;

namespace CYVIVO.Wpf.MES.WIP.RepairCollections
{
    public class CheckBoxVisibleConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The direct cast throws if the binding supplies null or a value that is not a
            // ReworkOperate.
            ReworkOperate model = (ReworkOperate)value;
            if (model == ReworkOperate.Repaired)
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
            // Returning the instance itself lets XAML use the converter inline without declaring
            // it as a resource.
            return this;
        }
    }
}
