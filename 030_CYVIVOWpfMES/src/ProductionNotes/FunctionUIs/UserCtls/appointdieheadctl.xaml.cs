/*
 * WPF user control code-behind; all its content is defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls
{
    /// <summary>
    /// AppointDieHeadCtl.xaml 的交互逻辑
    /// </summary>
    public partial class AppointDieHeadCtl : UserControl
    {
        public AppointDieHeadCtl()
        {
            // Builds the element tree declared in the XAML.
            InitializeComponent();
        }
    }
}
