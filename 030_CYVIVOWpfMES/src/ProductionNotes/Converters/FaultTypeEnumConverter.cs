/*
 * Shows FaultType values as their ToLabel text and turns a matching label back into its member,
 * leaving every other value untouched in both directions.
 */
using CYVIVO.EventMessages.MES.Andons;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace CYVIVO.Wpf.MES.ProductionNotes.Converters
{
    class FaultTypeEnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is FaultType source)
                return source.ToLabel();
            return value;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is tested against each member's label; on a hit the first member in
            // Enum.GetValues order with that label is returned.
            var properties = Enum.GetValues(typeof(FaultType)).Cast<FaultType>();
            if (properties.Select(p => p.ToLabel()).Contains(value))
                return properties.FirstOrDefault(x => x.ToLabel() == value.ToString());
            else
                return value;
        }
    }
}
