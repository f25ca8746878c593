/*
 * Decides whether a function control shows for the current process: only processes NA6, SQ, ZTW
 * and MW can show it, and the converter parameter then names the function being asked about.
 */
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using CYVIVO.Core.Processs.Enums;

namespace CYVIVO.Wpf.MES.ProductionNotes.Converters;

internal class JHFunctionVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Any other bound value, including null, hides the control.
        if (value is not BaseProcessViewModel viewModel)
        {
            return Visibility.Collapsed;
        }

        if (viewModel.SilkWOProdNote.ProductionNote.Process.PrimaryName == ProcessNameEnum.NA6 ||
            viewModel.SilkWOProdNote.ProductionNote.Process.PrimaryName == ProcessNameEnum.SQ ||
            viewModel.SilkWOProdNote.ProductionNote.Process.PrimaryName == ProcessNameEnum.ZTW ||
            viewModel.SilkWOProdNote.ProductionNote.Process.PrimaryName == ProcessNameEnum.MW)
        {
            // 在该过程中进行判定
            var val = parameter.ToString();

            // "手工报工" stays hidden for NA6, SQ and ZTW, so among the four only MW shows it.
            if (val == "手工报工" && (viewModel.SilkWOProdNote.ProductionNote.Process.PrimaryName == ProcessNameEnum.NA6 ||
                                      viewModel.SilkWOProdNote.ProductionNote.Process.PrimaryName == ProcessNameEnum.SQ ||
                                      viewModel.SilkWOProdNote.ProductionNote.Process.PrimaryName == ProcessNameEnum.ZTW))
            {
                return Visibility.Collapsed;
            }
            else if (val == "生产报工")
            {
                if (viewModel.SilkWOProdNote.ProductionNote.Process.PrimaryName == ProcessNameEnum.MW)
                    return Visibility.Collapsed;
            }
            
            // Any other parameter text is visible; for example NA6 with "生产报工" shows, while MW
            // with "生产报工" was collapsed above.
            return Visibility.Visible;

        }
        else // 其他过程
        {
            return Visibility.Collapsed;
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value;
    }
}
