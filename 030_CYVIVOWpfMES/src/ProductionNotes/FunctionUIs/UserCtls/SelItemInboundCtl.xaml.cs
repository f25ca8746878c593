/*
 * Code-behind for an item inbound selection control; it only calls InitializeComponent and defines
 * no handlers of its own.
 */
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls
{
    /// <summary>
    /// SelItemInboundCtl.xaml 的交互逻辑
    /// </summary>
    public partial class SelItemInboundCtl : UserControl
    {
        public SelItemInboundCtl()
        {
            InitializeComponent();
        }
    }
}
