/*
 * Code-behind for the assist picker; it only loads its XAML, and ReturnAssemblyCtl supplies its
 * SelAssistViewModel as DataContext.
 */
using DevExpress.Xpf.Grid;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls
{
    /// <summary>
    /// SelAssistCtl.xaml 的交互逻辑
    /// </summary>
    public partial class SelAssistCtl : UserControl
    {
        public SelAssistCtl()
        {
            InitializeComponent();
        }
    }
}
