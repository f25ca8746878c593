/*
 * A modal dialog, owned by the workbench main window, that shows whatever content a caller puts
 * into contentControl and reports the user's choice through DialogResult. When it loads, it walks
 * the visual tree under contentControl and sets the background of every LayoutControl and DXBorder
 * to white. Confirm sets DialogResult to true and Cancel sets it to false. Close leaves
 * DialogResult unset, so callers that use GetValueOrDefault treat it the same as cancel.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.LayoutControl;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Wpf.Common.Portals.Model;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CYVIVO.Wpf.Common.Portals.Editors
{
    /// <summary>
    /// ParameterConfigControl.xaml 的交互逻辑
    /// </summary>
    public partial class ParameterConfigControl : Window
    {
        public ParameterConfigControl()
        {
            InitializeComponent();
            // The as cast gives null when MainWindow is not a Window, and the dialog is then shown
            // without an owner.
            this.Owner = ClientRuntime.Workbench.MainWindow as Window;
            this.Loaded += ParameterConfigControl_Loaded;
        }

        private void ParameterConfigControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The search runs on Loaded because the visual tree of the caller's content only
            // exists once the window has been shown. Content added after this point keeps its own
            // background.
            var layoutControls = Util.FindVisualChildren<LayoutControl>(contentControl).ToList();
            layoutControls.ForEach(p => p.Background = new SolidColorBrush(Colors.White));
            var borders = Util.FindVisualChildren<DXBorder>(contentControl).ToList();
            borders.ForEach(p => p.Background = new SolidColorBrush(Colors.White));
        }

        /// <summary>
        /// 拖动窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void DragWindow(object sender, MouseButtonEventArgs args)
        {
            // DragMove throws InvalidOperationException when the left mouse button is not down.
            // That exception, and any other, is discarded so a stray mouse event cannot break the
            // window.
            try
            {
                this.DragMove();
            }
            catch
            {

            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns this value to the caller, for example to PortalLayoutControl,
            // which only saves when it is true.
            this.DialogResult = true;
            this.Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
