/*
 * Builds the layout for the print-and-report screen. It creates its own PrintViewModel, puts the
 * workstation operation control and two tabs (load item info and load item records) into the
 * generated DockLayout, and binds that same model as the main view's data. The tab lists and the
 * workstation control therefore stay tied to one model instance.
 */
using System.Windows.Controls;
using DevExpress.Xpf.LayoutControl;
using DevExpress.Xpf.Core;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Tech.Processs;
using CYVIVO.Wpf.MES.WIP;
using System.Windows;
using CYVIVO.MES.WIP.Assemblys;
using CYVIVO.Barcodes;
using CYVIVO.Wpf;
using CYVIVO.EventMessages;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Prints
{
    class PrintUITemplate : CollectionUITemplate
    {
        public PrintUITemplate()
            : base(typeof(PrintViewModel))
        {
        }

        /// <summary>
        /// ui.Control must be a DockLayout, because the cast uses as and the result is used without
        /// a check.
        /// </summary>
        protected override void OnUIGenerated(ControlResult ui)
        {
            var vm = new PrintViewModel();

            DockLayout dock = ui.Control as DockLayout;

            DXTabControl tabs = new DXTabControl();
            tabs.Items.Add(CreateTabItem("上料信息", CreateDetailListControl(ui.MainView, vm.LoadItemList)));
            tabs.Items.Add(CreateTabItem("上料记录", CreateDetailListControl(ui.MainView, vm.LoadItemRecordList)));
            dock.Children.Add(this.CreateOperationControl(vm.Workstation));
            dock.Children.Add(tabs);
            // The model is assigned only after its lists and workstation have been handed to the
            // child controls, so every control and the view share the same object.
            ui.MainView.Data = vm;

            base.OnUIGenerated(ui);
        }
    }
}
