/*
 * Builds the repair collection screen when its UI is generated. It creates a new
 * RepairCollectionViewModel, puts a two-tab DXTabControl into the generated DockLayout, and sets
 * that model as the main view's Data before the base handler runs. The first tab places a list of
 * the model's UnBindLogs beside a key item panel, with a draggable splitter between them. The
 * second tab shows another list bound to the same UnBindLogs. Every control on the screen shares
 * that single view model instance.
 */
using System.Windows.Controls;
using CYVIVO.ManagedProperty;
using CYVIVO.Wpf;

using CYVIVO.Domain;
using DevExpress.Xpf.Core;
using CYVIVO.Wpf.MES.TaskManagement.Reports;

namespace CYVIVO.Wpf.MES.WIP.RepairCollections
{
    public class RepairCollectionUITemplate : CollectionUITemplate
    {
        public RepairCollectionUITemplate() : base(typeof(RepairCollectionViewModel))
        {
        }

        protected override void OnUIGenerated(ControlResult ui)
        {
            // A fresh view model is made for each generated UI, so separate screens do not share
            // state.
            RepairCollectionViewModel viewModel = new RepairCollectionViewModel
            {
                Tips = "返修采集"
            };

            // 建立布局
            // Tab 页
            DXTabControl tabRoot = new DXTabControl
            { Margin = new System.Windows.Thickness(5d, 5d, 5d, 0d) };

            tabRoot.Items.Add(CreateTabItem("关键件解绑",
                CreateDefectControl(ui.MainView, viewModel)));

            // This list is a separate control from the one in the first tab, but it is bound to
            // the same UnBindLogs collection.
            tabRoot.Items.Add(CreateTabItem("关键件绑定采集记录",
                CreateDetailListControl(ui.MainView, viewModel.UnBindLogs)));

            // 加入至 DockLayout
            DockLayout dockLayout = ui.Control as DockLayout;
            dockLayout.Children.Add(tabRoot);

            // Data is assigned only after the layout exists and before base.OnUIGenerated, so the
            // base handler sees the populated view.
            ui.MainView.Data = viewModel;

            base.OnUIGenerated(ui);
        }

        /// <summary>
        /// Wraps one piece of content in its own single-tab DXTabControl with the given margin.
        /// </summary>
        private DXTabControl CreateTabControl(System.Windows.Thickness thickness, string header, System.Windows.FrameworkElement content)
        {
            DXTabControl tabControl = new DXTabControl()
            {
                Margin = thickness,
            };

            tabControl.Items.Add(CreateTabItem(header, content));
            return tabControl;
        }

        /// <summary>
        /// Three columns: the list takes star width in column 0, the splitter takes Auto width in
        /// column 1, and the key item panel takes star width in column 2. At first the two sides
        /// split the remaining width equally.
        /// </summary>
        private System.Windows.FrameworkElement CreateDefectControl(LogicalView mainView, RepairCollectionViewModel model)
        {
            System.Windows.Controls.Grid grid = new System.Windows.Controls.Grid();
            grid.RowDefinitions.Add(new RowDefinition());
            grid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());
            grid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = System.Windows.GridLength.Auto });
            grid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());

            var control = CreateDetailListControl(mainView, model.UnBindLogs);
            grid.Children.Add(control);

            // 分割条
            System.Windows.Controls.GridSplitter grdMidSplitter = new System.Windows.Controls.GridSplitter
            {
                Width = 5d,
                VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
                ShowsPreview = true,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                Background = new System.Windows.Media.SolidColorBrush
                {
                    Color = System.Windows.Media.Colors.Transparent
                },
            };

            grid.Children.Add(grdMidSplitter);

            // A margin of -10 on every side makes the tab control spill 10 units past its cell,
            // which pulls it closer to the splitter and the edges.
            var thickness = new System.Windows.Thickness(-10);

            var tabControl2 = new RepairCollectionKeyItemControl(model);
            var tabItem = CreateTabControl(thickness, "关键件", tabControl2);
            grid.Children.Add(tabItem);

            // Each child is given its column explicitly. Without this, all three would default to
            // column 0 and stack on top of one another.
            System.Windows.Controls.Grid.SetColumn(control, 0);
            System.Windows.Controls.Grid.SetColumn(grdMidSplitter, 1);
            System.Windows.Controls.Grid.SetColumn(tabItem, 2);


            return grid;
        }

    }
}
