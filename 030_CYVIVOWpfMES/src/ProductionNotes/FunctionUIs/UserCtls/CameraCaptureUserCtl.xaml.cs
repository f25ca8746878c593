/*
 * Defines two product report types, automatic weighing and standard weighing, each carrying a
 * Chinese display label.
 */
using DevExpress.Xpf.Grid;
using CYVIVO.Barcodes;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.Wpf.Common;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls
{
    public enum ProductReportType
    {
        [Label("自动称重")]
        AutoWeigh,
        [Label("标准称重")]
        StdWeigh
    }
}
