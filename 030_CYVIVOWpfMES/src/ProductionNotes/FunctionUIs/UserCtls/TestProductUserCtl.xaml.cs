using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using CYVIVO.Rbac;
using CYVIVO.Tech;
using CYVIVO.Wpf.Common;
using System.Windows.Controls;
using System.Windows;
using CYVIVO.MES;
using CYVIVO.ObjectModel;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls
{
}
