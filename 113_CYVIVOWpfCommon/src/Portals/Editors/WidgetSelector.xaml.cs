/*
 * A modal window that lists widgets so the user can choose one for a portal slot. It is backed by
 * a WidgetSelectorModel that the caller reads through Model after ShowDialog. On the first load it
 * queues the model's Init and only then sets the data context, so bindings first see lists that
 * are already filled. A double-click confirms only when CanPortalLayout is false. Otherwise it
 * clears the selection and the window stays open.
 */
using DevExpress.Xpf.Bars;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Portals;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Common.Portals.Menus;
using CYVIVO.Wpf.Common.Portals.Model;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CYVIVO.Wpf.Common.Portals.Editors
{
    /// <summary>
    /// WidgetSelector.xaml 的交互逻辑
    /// </summary>
    public partial class WidgetSelector : Window
    {

        public WidgetSelectorModel Model { get; private set; }

        private bool isFirst = true;
        public WidgetSelector()
        {
            InitializeComponent();
            // Model is created here rather than on load, so the caller can still read
            // SelectedWidget after the window has closed.
            this.Model = new WidgetSelectorModel();
            this.Loaded += WidgetSelector_Loaded;
            this.Owner = ClientRuntime.Workbench.MainWindow as Window;
        }

        private void WidgetSelector_Loaded(object sender, RoutedEventArgs e)
        {
            if (!isFirst)
            {
                return;
            }
            isFirst = false;
            // The background task only posts back to the application dispatcher at Send priority,
            // so Init and the DataContext assignment both run on the UI thread.
            Task.Run(() =>
            {
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() =>
                {
                    this.Model.Init();
                    this.DataContext = Model;
                }));
            });
        }

        /// <summary>
        /// 拖动窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void DragWindow(object sender, MouseButtonEventArgs args)
        {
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
            this.DialogResult = false;
            // Clearing the selection makes a caller that reads Model.SelectedWidget see null as
            // well as a false result.
            Model.SelectedWidget = null;
            this.Close();
        }

        private void ListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Example: with no selection, CanPortalLayout is false, so the dialog closes with true
            // and a null selection, which PortalLayoutControl then ignores. A widget already used
            // in one of the user's layouts makes it true, and the selection is cleared instead.
            if (!this.Model.CanPortalLayout())
            {
                this.DialogResult = true;
                this.Close();
                return;
            }
            this.Model.SelectedWidget = null;
        }
    }
}
