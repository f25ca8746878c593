/*
 * Builds the print screen. When the UI is generated it creates a new PrintViewModel, adds an
 * operation control for its workstation and a tab control holding two detail lists, and then binds
 * the view model as the main view's data.
 */
using DevExpress.Xpf.Core;
using CYVIVO.Services;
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
            var viewModel = new PrintViewModel();
            var layout = ui.Control as DockLayout;
            var tabControl = new DXTabControl();
            tabControl.Items.Add(CreateTabItem("上料记录", CreateDetailListControl(ui.MainView, viewModel.LoadItemRecordList, null, false)));
            tabControl.Items.Add(CreateTabItem("上料信息", CreateDetailListControl(ui.MainView, viewModel.LoadItemList, null, false)));
            layout.Children.Add(CreateOperationControl(viewModel.Workstation));
            layout.Children.Add(tabControl);
            // The view model's data must be set before the base call so that base handling sees
            // the bound data.
            ui.MainView.Data = viewModel;

            base.OnUIGenerated(ui);
        }
    }
}
