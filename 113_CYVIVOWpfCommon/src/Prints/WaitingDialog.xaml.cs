/*
 * A window owned by the workbench's main window that never actually closes: closing it only hides
 * it, so the same instance can be shown again.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using CYVIVO.View.Workbench;
namespace CYVIVO.Wpf.Common.Prints
{
    /// <summary>
    /// WaitingDialog.xaml 的交互逻辑
    /// </summary>
    public partial class WaitingDialog : Window
    {
        public WaitingDialog()
        {
            InitializeComponent();
            this.Owner = ClientRuntime.Workbench.MainWindow as Window;

            this.Closing += WaitingDialog_Closing;
        }

        private void WaitingDialog_Closing(object sender, CancelEventArgs e)
        {
            Hide();

            e.Cancel = true;
        }
    }
}
