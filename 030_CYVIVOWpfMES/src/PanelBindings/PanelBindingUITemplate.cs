/*
 * Builds the panel-binding screen from two tabbed lists placed side by side in a splitter: one tab
 * lists the view model's PanelList and the other its SnList. One PanelBindingViewModel feeds both
 * lists and is also set as the main view's data, so both tabs and the main view share a single
 * model. The base generation step runs last, after that data is assigned.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using CYVIVO.Domain;
using CYVIVO.MES;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Wpf.MES.WIP;
using CYVIVO.Wpf.MES.TaskManagement.Reports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace CYVIVO.Wpf.MES.PanelBindings
{
    public class PanelBindingUITemplate : CollectionUITemplate
    {
        public PanelBindingUITemplate() : base(typeof(PanelBindingViewModel)) { }

        protected override void OnUIGenerated(ControlResult ui)
        {
            var panelBindingVM = new PanelBindingViewModel();
            var layout = ui.Control as DockLayout;

            DXTabControl tabCtrlPanel = new DXTabControl();

            DXTabItem panelItem = CreateTabItem("拼板码", CreateDetailListControl(ui.MainView, panelBindingVM.PanelList, "ListView", false));
            tabCtrlPanel.Items.Add(panelItem);

            DXTabControl tabCtrlSN = new DXTabControl();
            DXTabItem snItem = CreateTabItem("SN条码", CreateDetailListControl(ui.MainView, panelBindingVM.SnList, "ListView", false));
            tabCtrlSN.Items.Add(snItem);

            layout.Children.Add(new SplitterControl(tabCtrlPanel, tabCtrlSN) { Margin = new Thickness(5) });
            ui.MainView.Data = panelBindingVM;
            base.OnUIGenerated(ui);

        }
    }
}
