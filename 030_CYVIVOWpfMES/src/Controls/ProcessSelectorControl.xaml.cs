/*
 * Code-behind for a WPF user control; its constructor only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.Controls
{
    /// <summary>
    /// ProcessSelectorControl.xaml 的交互逻辑
    /// </summary>
    public partial class ProcessSelectorControl : UserControl
    {
        public ProcessSelectorControl()
        {
            // Must run before any code touches elements named in the XAML.
            InitializeComponent();
        }
    }
}
