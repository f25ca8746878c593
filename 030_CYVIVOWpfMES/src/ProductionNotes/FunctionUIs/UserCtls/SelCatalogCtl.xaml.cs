/*
 * Code-behind for a catalog selection control; it only calls InitializeComponent and defines no
 * handlers of its own.
 */
using DevExpress.Xpf.Grid;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls
{
    /// <summary>
    /// SelCatalogCtl.xaml 的交互逻辑
    /// </summary>
    public partial class SelCatalogCtl : UserControl
    {
        public SelCatalogCtl()
        {
            InitializeComponent();
        }
    }
}
