using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using CYVIVO.Barcodes;
using CYVIVO.MES;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.Rbac;
using CYVIVO.Tech;
using CYVIVO.Wpf.Common;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls
{
}
