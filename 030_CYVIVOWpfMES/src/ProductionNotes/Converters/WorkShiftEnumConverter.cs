using CYVIVO.ZENNOTIA.BaseData.Enums;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace CYVIVO.Wpf.MES.ProductionNotes.Converters
{
    /// <summary>
    /// Converts WorkShift values to their ToLabel text and a matching label back to the member,
    /// leaving any other value as it is.
    /// </summary>
    class WorkShiftEnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is WorkShift source)
                return source.ToLabel();
            return value;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // On a label match the first member with that label in Enum.GetValues order is
            // returned; anything else passes through.
            var properties = Enum.GetValues(typeof(WorkShift)).Cast<WorkShift>();
            if (properties.Select(p => p.ToLabel()).Contains(value))
                return properties.FirstOrDefault(x => x.ToLabel() == value.ToString());
            else
                return value;
        }
    }
}
