using CYVIVO.ObjectModel;
using CYVIVO.Rbac;
using CYVIVO.Wpf.Common;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls
{
}
