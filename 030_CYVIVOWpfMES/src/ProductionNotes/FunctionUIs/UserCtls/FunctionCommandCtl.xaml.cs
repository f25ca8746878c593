/*
 * Code-behind for a user control that only loads its XAML content and has no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls
{
    /// <summary>
    /// FunctionCommandCtl.xaml 的交互逻辑
    /// </summary>
    public partial class FunctionCommandCtl : UserControl
    {
        public FunctionCommandCtl()
        {
            InitializeComponent();
        }
    }
}
