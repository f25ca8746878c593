/*
 * Shows GlueType values as their ToLabel text and turns a label back into its member, with null or
 * empty text shown as an empty string and written back as null.
 */
using Newtonsoft.Json.Serialization;
using CYVIVO.MES.ProductionNotes.ProductLots;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using CYVIVO.MES.SilkWorkOrders.Datas;

namespace CYVIVO.Wpf.MES.ProductionNotes.Converters
{
    class GlueTypeEnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is GlueType source)
                return source.ToLabel();
            // Null or empty input, reached only when the value is not a GlueType, displays as an
            // empty string instead of null.
            if (value == null || value.ToString() == "")
            {
                return "";
            }
            return value;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Clearing the field writes null back to the source rather than an empty string.
            if (value == null || value.ToString() == "")
            {
                return null;
            }
            var properties = Enum.GetValues(typeof(GlueType)).Cast<GlueType>().ToList();
            if (properties.Select(p => p.ToLabel()).Contains(value))
                return properties.FirstOrDefault(x => x.ToLabel() == value.ToString());
            else
                return value;
        }
    }
}
