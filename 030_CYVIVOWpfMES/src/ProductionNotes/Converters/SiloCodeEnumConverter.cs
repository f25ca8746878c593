/*
 * Renders SiloCode values as their ToLabel text and resolves a matching label back to the member,
 * so a silo can be shown by label and stored as the enum.
 */
using CYVIVO.EMS.ScadaDataCollects;
using CYVIVO.MES.ProduceConfirms.Enum;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using CYVIVO.MES.ProductBatchRecipes;

namespace CYVIVO.Wpf.MES.ProductionNotes.Converters
{
    class SiloCodeEnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is SiloCode source)
                return source.ToLabel();
            return value;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A matching label returns the first member in Enum.GetValues order that carries it;
            // unmatched input, including free text, comes back unchanged.
            var properties = Enum.GetValues(typeof(SiloCode)).Cast<SiloCode>();
            if (properties.Select(p => p.ToLabel()).Contains(value))
                return properties.FirstOrDefault(x => x.ToLabel() == value.ToString());
            else
                return value;
        }
    }
}
