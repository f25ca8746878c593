using DevExpress.Xpf.Core;
using CYVIVO.Barcodes;
using CYVIVO.ObjectModel;
using CYVIVO.Tech;
using CYVIVO.Wpf.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls
{
}
