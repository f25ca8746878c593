/*
 * One-way WPF value converter that maps a rework operation to visibility. Only
 * RepairCollectionBundle shows the element, and every other operation collapses it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace CYVIVO.Wpf.MES.WIP.Reworks
{
    public class CheckBoxVisibleConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast requires the bound value to be a ReworkOperate, so null or any other type
            // throws here instead of returning Collapsed.
            var wipReworkState = (CYVIVO.MES.WIP.Reworks.ReworkOperate)value;
            if (wipReworkState == CYVIVO.MES.WIP.Reworks.ReworkOperate.RepairCollectionBundle)
                return Visibility.Visible;
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returning the instance itself lets XAML use the converter inline, without declaring it
        /// as a resource.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
