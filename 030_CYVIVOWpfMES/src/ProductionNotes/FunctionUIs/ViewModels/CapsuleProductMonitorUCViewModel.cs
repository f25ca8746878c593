using DevExpress.Xpf.Core;
using CYVIVO.ObjectModel;
using CYVIVO.Tech;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
}
