/*
 * Opens the document module filtered to the work order on the current task report. Execute first
 * checks that the user may show that module and that a work order id is present, and throws a
 * ValidationException if either check fails. It then stores the id in the shared AppContext.Items
 * under the key that DocumentCollectionCriteriaBehavior defines. Finally, it asks the menu service
 * to open the module, so the id is passed through shared context rather than as an argument.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf;
using CYVIVO.Wpf.Command;
using CYVIVO.Domain.Constraints;
using CYVIVO.Domain.Validation;
using CYVIVO;
using CYVIVO.View;
using System.Windows.Controls;
using CYVIVO.MetaModel;
using CYVIVO.Security;
using CYVIVO.Services;
using CYVIVO.Common.Basic;
using CYVIVO.Context;
using CYVIVO.ESop.Documents;
using CYVIVO.ESop.Documents.Views;
using CYVIVO.ESop.Documents.CommandService;
 
using CYVIVO.Wpf.ESOP.Documents;



using CYVIVO.Wpf.ESOP.Documents.Views;
using CYVIVO.Wpf.ESOP.Documents.Behaviors;
using CYVIVO.MES.WIP;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.ProcessEquipParams;
using CYVIVO.Wpf.MES.WIP;
using AppContext = CYVIVO.Context.AppContext;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Commands
{
    [Command(ImageName = "ClipboardVariantText", Label = "查阅相关文档", ToolTip = "查阅相关文档", GroupType = CommandGroupType.Information)]
    public class ViewDocumentCommand : DetailViewCommand
    {
        public override void Execute(DetailLogicalView view)
        {
            // This is an assembly-qualified type name, and the same string is used both for the
            // permission check and for opening the module.
            var moduleKey = "CYVIVO.ESop.Documents.DocumentCollection,CYVIVO.ESop";
            if (!PermissionService.CanShowModule(moduleKey))
            {
                throw new ValidationException("没有找到ESOP功能,可能没有配置权限，或者名称不符合".L10N());
            }
            var model = view.Current as TaskReportViewModel;
            // Failures here are raised as ValidationException, whereas CheckProgramCommand shows
            // an error message and returns.
            if(!model.WorkOrderId.HasValue)
                throw new ValidationException("请扫描工单号".L10N());
            // The id is stored before OpenModule is called; setting it afterwards would leave the
            // key unset while the module opens.
            AppContext.Items[DocumentCollectionCriteriaBehavior.DocumentKey] = model.WorkOrderId;
            AppRuntime.Service.Resolve<IMenuService>().OpenModule(moduleKey);
        }
    }
}
