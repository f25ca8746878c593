/*
 * Maps RecipeProductType values to their ToLabel text and a matching label back to its member; all
 * other values pass through unchanged.
 */
using CYVIVO.MES.Recipes;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace CYVIVO.Wpf.MES.ProductionNotes.Converters
{
    class ProductTypeEnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is RecipeProductType source)
                return source.ToLabel();
            return value;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // On a label match the first member with that label in Enum.GetValues order is
            // returned; unmatched input comes back as given.
            var properties = Enum.GetValues(typeof(RecipeProductType)).Cast<RecipeProductType>();
            if (properties.Select(p => p.ToLabel()).Contains(value))
                return properties.FirstOrDefault(x => x.ToLabel() == value.ToString());
            else
                return value;
        }
    }
}
