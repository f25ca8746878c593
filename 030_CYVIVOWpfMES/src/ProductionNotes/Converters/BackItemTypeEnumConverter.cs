/*
 * Maps BackItemType values to their ToLabel text for display and maps a label back to its member;
 * any other value passes through unchanged in either direction.
 */
using CYVIVO.MES.ProductionNotes.Enum;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace CYVIVO.Wpf.MES.ProductionNotes.Converters
{
    class BackItemTypeEnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is BackItemType source)
                return source.ToLabel();
            return value;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // When a label matches, the first member carrying it in Enum.GetValues order is
            // returned; unmatched input, such as free text, comes back as is.
            var properties = Enum.GetValues(typeof(BackItemType)).Cast<BackItemType>();
            if (properties.Select(p => p.ToLabel()).Contains(value))
                return properties.FirstOrDefault(x => x.ToLabel() == value.ToString());
            else
                return value;
        }
    }
}
