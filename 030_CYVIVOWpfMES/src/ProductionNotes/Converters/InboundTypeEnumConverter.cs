/*
 * Converts InboundType values to their ToLabel text and a matching label back to the member,
 * passing any other value through unchanged.
 */
using CYVIVO.Items.ItemInbounds.Enums;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace CYVIVO.Wpf.MES.ProductionNotes.Converters
{
    class InboundTypeEnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is InboundType source)
                return source.ToLabel();
            return value;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A label match returns the first member with that label in Enum.GetValues order;
            // anything else is returned as given.
            var properties = Enum.GetValues(typeof(InboundType)).Cast<InboundType>();
            if (properties.Select(p => p.ToLabel()).Contains(value))
                return properties.FirstOrDefault(x => x.ToLabel() == value.ToString());
            else
                return value;
        }
    }
}
