/*
 * Adds a command to the task report detail view that opens a dialog for looking up programs for
 * the scanned work order's product at the current station. CanExecute enables it only when the
 * current item is a TaskReportViewModel whose workstation process is an equipment process. Execute
 * copies the work order, product and station fields into a new CheckProgramViewModel. It then
 * builds a details UI for that type under the caller's module key and shows it as a fixed-size
 * modal dialog with a single cancel button.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf;
using CYVIVO.Wpf.Command;
using CYVIVO.Domain.Constraints;
using CYVIVO.Domain.Validation;
using CYVIVO;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WIP.TaskManagement;
using CYVIVO.Wpf.Util;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MetaModel;
using CYVIVO.Common.Basic;
using CYVIVO.ESop.Documents;
using CYVIVO.ESop.Documents.Views;
using CYVIVO.Security;
using CYVIVO.Context;
using CYVIVO.Wpf.ESOP.Documents.Behaviors;
using CYVIVO.Wpf.MES.TaskManagement.Reports;
using CYVIVO.Equipments;
using CYVIVO.Equipments.Repositories;
using CYVIVO.Defects.FailProcesses;
using CYVIVO.MES.ProcessEquipParams;
using CYVIVO.View;
using CYVIVO.MES.FailProcess;
using CYVIVO.Services;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.Resources;
using CYVIVO.Core.Items;
using CYVIVO.Wpf.MES.WIP;
using CYVIVO.MES.Programfiles.ViewModels;


namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Commands
{
    [Command(ImageName = "ClipboardVariantText", Label = "查阅程序", ToolTip = "查阅程序", GroupType = CommandGroupType.Information)]
    public class CheckProgramCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            var model = view.Current as TaskReportViewModel;
            // The conditions are checked left to right, so model.Workstation is only read after
            // the base check passes and the current item has been confirmed as a
            // TaskReportViewModel.
            return base.CanExecute(view) && model != null && model.Workstation.Process.Type == ProcessType.EquipmentProcess;
        }
        public override void Execute(DetailLogicalView view)
        {
            var model = view.Current as TaskReportViewModel;
            // GetWorkcell runs before the work order check, so the workcell is fetched even when
            // the command then stops with an error.
            var workcell = model.GetWorkcell();
            // Without a work order, the product code, name and model below could not be read, so
            // the user gets an error message and no dialog opens.
            if (model.WorkOrder == null)
            {
                ClientRuntime.MessageService.ShowError("请先扫描工单！".L10N());
                return;
            }
            var checkProgramView = new CheckProgramViewModel();
            checkProgramView.WorkOrder = model.WorkOrder;
            checkProgramView.WorkOrderId = model.WorkOrderId;
            checkProgramView.ItemCode = model.WorkOrder.Product.Code;
            checkProgramView.ItemName = model.WorkOrder.Product.Name;
            checkProgramView.SpecificationModel = model.WorkOrder.Product.SpecificationModel;
            checkProgramView.StationId = workcell.StationId;
            // The template is chosen by the CheckProgramViewModel type and the "DetailsView" name
            // under the current module key, and its main view is then bound to the prepared model.
            var ui = (new DetailsUITemplate(typeof(CheckProgramViewModel), "DetailsView", view.ModuleKey)).CreateUI();
            ui.MainView.Data = checkProgramView;
            ClientRuntime.Workbench.ShowDialog(ui, w =>
            {
                w.Width = 1200;
                w.Height = 800;
                w.Title = "查阅程序";
                // The default dialog buttons are cleared and replaced by one localized button, so
                // the dialog offers no confirm action.
                w.Commands.Clear();
                w.Commands.Add("取消".L10N());
            });
        }
    }
}
