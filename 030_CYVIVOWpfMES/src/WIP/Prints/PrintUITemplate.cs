/*
 * Builds the print screen around one PrintViewModel. The view model's workstation gets an
 * operation control, and a two-tab control holds detail lists for the load items and the load-item
 * records; both are added to the generated DockLayout, and the model is set as the main view's
 * data before the base handler runs. When the load-item list loads, its grid is made editable in
 * the IsSnManage column only.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using CYVIVO.MES.LoadItems.ViewModels;
using CYVIVO.Wpf.MES.TaskManagement.Reports;
using CYVIVO.Wpf.MES.TaskManagement.Reports.Prints;

namespace CYVIVO.Wpf.MES.WIP.Prints
{
    class PrintUITemplate : CollectionUITemplate
    {
        public PrintUITemplate() : base(typeof(PrintViewModel))
        {

        }

        protected override void OnUIGenerated(ControlResult ui)
        {
            // One instance feeds both tabs, the operation control and MainView.Data, so they all
            // share its state.
            PrintViewModel model = new PrintViewModel();
            var container = ui.Control as DockLayout;

            var tab = new DXTabControl();

            // 上料信息 Tab (勾选要 Lot 管理的物料)
            var loadItemControl = CreateDetailListControl(ui.MainView, model.LoadItemList);
            // Declared before it is assigned so the lambda can unsubscribe itself. If setup
            // returns false, for example because the grid is not in the visual tree yet, the
            // handler stays attached and retries on the next Loaded.
            RoutedEventHandler onLoaded = null;
            onLoaded = (s, e) =>
            {
                if (SetupSnManageEditing(s as FrameworkElement, model))
                    loadItemControl.Loaded -= onLoaded;
            };
            loadItemControl.Loaded += onLoaded;

            tab.Items.Add(CreateTabItem("上料信息", loadItemControl));
            tab.Items.Add(CreateTabItem("上料记录", CreateDetailListControl(ui.MainView, model.LoadItemRecordList)));


            container.Children.Add(CreateOperationControl(model.Workstation));

            container.Children.Add(tab);


       

            ui.MainView.Data = model;

            base.OnUIGenerated(ui);
        }

        /// <summary>
        /// 让「Lot 管理」这一列可编辑，
        /// 并把单元格的切换同步到 PrintViewModel.SetSnManage。
        /// </summary>
        private bool SetupSnManageEditing(FrameworkElement container, PrintViewModel viewModel)
        {
            if (container == null) return false;

            var grid = FindChild<GridControl>(container);
            var tableView = grid?.View as TableView;
            // With no GridControl or a non-TableView view, nothing is hooked and false keeps the
            // Loaded retry alive.
            if (tableView == null) return false;

            tableView.AllowEditing = true;

            tableView.ShowingEditor += (s, e) =>
            {
                // 只允许「Lot 管理」这一列可编辑
                if (e.Column?.FieldName != "IsSnManage") e.Cancel = true;
            };

            tableView.CellValueChanged += (s, e) =>
            {
                if (e.Column?.FieldName != "IsSnManage") return;

                var item = e.Row as LoadItemViewModel;
                // Rows that are not LoadItemViewModel, or values that are not bool, are ignored.
                if (item == null || !(e.Value is bool isSnManage)) return;

                viewModel.SetSnManage(item.ItemId, isSnManage);
            };

            return true;
        }

        /// <summary>
        /// This is a depth-first search that tests each child before its descendants and returns
        /// the first match. The parent itself is never tested.
        /// </summary>
        private static T FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null) return null;
            int count = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                var child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
                if (child is T t) return t;

                var result = FindChild<T>(child);
                if (result != null) return result;
            }
            return null;
        }

    }
}
