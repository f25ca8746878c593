/*
 * Opens the ESOP document module for the current task report's work order. It checks that the
 * module may be shown and that a work order has been scanned. It then places the work order id in
 * the application context under the document criteria key and asks the menu service to open the
 * module.
 */
using System;
using CYVIVO;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.Wpf.ESOP.Documents.Behaviors;
using CYVIVO.Wpf.Command;
using CYVIVO.Security;
using CYVIVO.Wpf.MES.WIP;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Commands
{
    [CommandAttribute(ImageName = "ClipboardVariantText", Label = "查阅相关文档", ToolTip = "查阅相关文档", GroupType = 30)]
    public class ViewDocumentCommand : DetailViewCommand
    {
        public override void Execute(DetailLogicalView view)
        {
            // The module is addressed by its assembly-qualified type name, used both for the
            // permission check and for opening it.
            const string esopType = "CYVIVO.ESop.Documents.DocumentCollection,CYVIVO.ESop";

            // Without permission to show the module, a validation error stops the command before
            // the context is changed.
            if (!PermissionService.CanShowModule(esopType))
            {
                throw new Domain.Validation.ValidationException("没有找到ESOP功能,可能没有配置权限，或者名称不符合".L10N());
            }
            var viewModel = view.Current as TaskReportViewModel;
            // A report with no work order is rejected with a prompt to scan one.
            if (!viewModel.WorkOrderId.HasValue) throw new Domain.Validation.ValidationException("请扫描工单号".L10N());
            // The id must be stored before the module opens, because it is passed through the
            // shared context under the document behavior's key.
            CYVIVO.Context.AppContext.Items[DocumentCollectionCriteriaBehavior.DocumentKey] = viewModel.WorkOrderId;
            AppRuntime.Service.Resolve<CYVIVO.View.IMenuService>().OpenModule(esopType);
        }
    }
}
