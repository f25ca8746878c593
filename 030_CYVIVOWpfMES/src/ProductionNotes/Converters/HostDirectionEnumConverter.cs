/*
 * Displays a HostDirection as its ToLabel text and maps a selected label back to the member; null
 * or empty text shows as an empty string and converts back to null.
 */
using CYVIVO.MES.ProductionNotes.ProductLots;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using CYVIVO.Core.Processs.Enums;

namespace CYVIVO.Wpf.MES.ProductionNotes.Converters
{
    class HostDirectionEnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is HostDirection source)
                return source.ToLabel();
            // Reached only for non-HostDirection input; null or empty text becomes an empty string
            // for display.
            if (value == null || value.ToString() == "")
            {
                return "";
            }
            return value;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty selection returns null to the source instead of trying a label lookup.
            if (value == null || value.ToString() == "")
            {
                return null;
            }
            var properties = Enum.GetValues(typeof(HostDirection)).Cast<HostDirection>().ToList();
            if (properties.Select(p => p.ToLabel()).Contains(value))
                return properties.FirstOrDefault(x => x.ToLabel() == value.ToString());
            else
                return value;
        }
    }
}
