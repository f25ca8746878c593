/*
 * Gives this partial converter a ConvertBack that returns the incoming value as is, so nothing is
 * translated when a binding writes back.
 */
using CYVIVO.MES.ProductionNotes.ProductLots;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using System;
using System.Windows;
using System.Windows.Data;

namespace CYVIVO.Wpf.MES.ProductionNotes.Converters;

internal partial class FunctionVisibilityConverter : IValueConverter
{
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        return value;
    }
}
