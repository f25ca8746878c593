/*
 * Shows the bound element only when a WorkhourReportViewModel belongs to a 早会, 临时会 or 生产准备
 * process, and collapses it otherwise.
 */
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CYVIVO.Wpf.MES.ProductionNotes.Converters
{
    class RestingTimeVisibilityConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is WorkhourReportViewModel viewModel))
                return Visibility.Collapsed;
            // The null-conditional chain yields null if DataContext, SilkWOProdNote or
            // ProductionNote is missing, which fails the pattern below and collapses the element;
            // Process itself is read without a check.
            var processName = viewModel.DataContext?.SilkWOProdNote?.ProductionNote?.Process.PrimaryName;
            
            if (processName is ProcessNameEnum.早会 or ProcessNameEnum.临时会 or ProcessNameEnum.生产准备)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }

}
