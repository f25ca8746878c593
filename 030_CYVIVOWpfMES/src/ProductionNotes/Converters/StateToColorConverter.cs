/*
 * Colors a production note by its ProdNoteState: yellow for WaitReview, light green for
 * GenerateArchive and white for every other state.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using CYVIVO.MES.ProductionNotes.Enum;

namespace CYVIVO.Wpf.MES.ProductionNotes.Converters
{
    class StateToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ProdNoteState noteState)
            {

                if (noteState == ProdNoteState.WaitReview)
                    return new SolidColorBrush(Colors.Yellow);
                else if (noteState == ProdNoteState.GenerateArchive)
                    return new SolidColorBrush(Colors.LightGreen);
                else
                    return new SolidColorBrush(Colors.White);
            }
            // Values that are not a ProdNoteState, null included, are handed back unchanged
            // instead of being mapped to a brush.
            return value;
        }

        /// <summary>
        /// Throws on write-back, so bindings that use this converter must stay one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
