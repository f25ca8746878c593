using CYVIVO.EMS.ScadaDataCollects;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace CYVIVO.Wpf.MES.ProductionNotes.Converters
{
    /// <summary>
    /// Maps YesNo values to their ToLabel text and a matching label back to its member, passing all
    /// other values through unchanged.
    /// </summary>
    class YesNoEnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is YesNo source)
                return source.ToLabel();
            return value;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The first member in Enum.GetValues order whose label equals the value is returned;
            // unmatched input comes back as is.
            var properties = Enum.GetValues(typeof(YesNo)).Cast<YesNo>();
            if (properties.Select(p => p.ToLabel()).Contains(value))
                return properties.FirstOrDefault(x => x.ToLabel() == value.ToString());
            else
                return value;
        }
    }
}
