using DevExpress.Xpf.Grid;
using CYVIVO.Barcodes;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.Wpf.Common;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls
{
}
