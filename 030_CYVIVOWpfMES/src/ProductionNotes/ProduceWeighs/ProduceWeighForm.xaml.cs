/*
 * Keeps keyboard focus on the Sn control of a weighing form. Focus is set on load, whenever the
 * main window is activated, when the view model reports a Tips change, and when the storage combo
 * box closes. Handlers added on Loaded are removed on Unloaded, so the main window and view model
 * stop calling into the form once it leaves the tree.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace CYVIVO.Wpf.MES.ProductionNotes.ProduceWeighs
{
    /// <summary>
    /// ProduceWeighForm.xaml 的交互逻辑
    /// </summary>
    public partial class ProduceWeighForm : UserControl
    {
        public ProduceWeighForm()
        {
            InitializeComponent();
            // The items are the label strings from ToLabel, so the combo box holds text rather
            // than YesNo values.
            this.cbbIsStorage.ItemsSource = Enum.GetValues(typeof(YesNo)).Cast<YesNo>().Select(p => p.ToLabel());

            this.Loaded += ProduceWeighForm_Loaded;
            this.Unloaded += ProduceWeighForm_Unloaded;
        }

        private void MainWindow_Activated(object sender, EventArgs e)
        {
            SetSnFocus();
        }

        private void ProduceWeighForm_Unloaded(object sender, RoutedEventArgs e)
        {
            (ClientRuntime.Workbench.MainWindow as Window).Activated -= MainWindow_Activated;
            var vm = this.DataContext as ProduceWeighViewModel;
            if (vm != null) vm.PropertyChanged -= Vm_PropertyChanged;
        }

        private void ProduceWeighForm_Loaded(object sender, RoutedEventArgs e)
        {
            (ClientRuntime.Workbench.MainWindow as Window).Activated += MainWindow_Activated;
            SetSnFocus();
            var vm = this.DataContext as ProduceWeighViewModel;
            // The subscription uses whatever DataContext is present at load time; a view model
            // assigned later is not listened to.
            if (vm != null) vm.PropertyChanged += Vm_PropertyChanged;
        }

        private void Vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a Tips change moves focus back; every other property change is ignored.
            if (e.PropertyName != ProduceWeighViewModel.TipsProperty.Name) return;
            SetSnFocus();
        }

        private void Sn_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var text = sender as TextBox;
                if (text != null)
                {
                    BindingExpression be = text.GetBindingExpression(TextBox.TextProperty);
                    if (be != null)
                    {
                        // Pushes the typed text to the bound property on Return, without waiting
                        // for the binding's own update trigger.
                        be.UpdateSource();
                    }
                }
            }
        }

        private void cbbIsStorage_DropDownClosed(object sender, EventArgs e)
        {
            SetSnFocus();
        }

        /// <summary>
        /// 设置焦点
        /// </summary>
        void SetSnFocus()
        {
            // Invoke runs the focus call synchronously on the UI thread, so it also works when
            // PropertyChanged is raised from another thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.Sn.Focus();
            });
        }
    }
}
