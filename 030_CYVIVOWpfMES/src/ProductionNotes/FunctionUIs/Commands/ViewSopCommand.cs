/*
 * Opens the ESOP board module for the workstation of the selected production note. CanExecute
 * requires the "SOP查看" permission. Execute first validates the workstation, then stamps it with
 * the note's work order id, puts it in the shared application context, and opens the ESOP module.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.ESop.Displays;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.Rbac;
using CYVIVO.Security;
using CYVIVO.View;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using CYVIVO.Wpf.MES.WIP;
using System;
using System.Linq;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.Commands
{
    /// <summary>
    /// SOP查看命令
    /// </summary>
    public class ViewSopCommand : System.Windows.Input.ICommand
    {
        public event EventHandler CanExecuteChanged;        

        public bool CanExecute(object parameter)
        { 
            string moduleKey = AppRuntime.Service.Resolve<IFindModule>().FindModuleKey(typeof(MainViewModel)); 
            if (!PermissionService.HasCommand(moduleKey, moduleKey, "SOP查看"))
                return false;
            return true;  
        }

        public void Execute(object parameter)
        {
            BaseProcessViewModel uiModel = parameter as BaseProcessViewModel;
            if (uiModel == null)
                throw new ValidationException("界面数据异常，请重新打开页面。".L10N());

            // Validation throws before the workstation is changed, so a failed check leaves it
            // untouched.
            ValidationEsop(uiModel.Workstation); 
            
            // The work order id is set before the workstation is stored in the context, so the
            // stored object already carries it.
            uiModel.Workstation.WorkerOrderId = uiModel.SilkWOProdNote.WorkOrderId;

            //初始化ESOP的上下文

            ModuleMeta meta = CommonModel.Modules.FindModule("#看板定义.ESOP");
            // If no module is registered under the ESOP key, nothing opens and no error is shown.
            // The context items are written before OpenModule, so they already exist when the
            // module opens.
            if (meta != null)
            {
                CYVIVO.Context.AppContext.Items["ESop.EnableProces"] = true;
                CYVIVO.Context.AppContext.Items["ESop.Workstation"] = uiModel.Workstation;
                AppRuntime.Service.Resolve<IMenuService>().OpenModule(meta.Key);
            }
        }

        /// <summary>
        /// Requires a workstation with a nonzero process id and a nonzero resource id, plus at
        /// least one display point matching that pair. Only the first match is read, and only to
        /// test that it exists.
        /// </summary>
        private void ValidationEsop(Workstation workcell)
        {
            if (workcell == null)
                throw new ValidationException("工作区丢失".L10N());

            //验证当前工作区对应的工序和产线在看板显示点Sop当中有对应的显示点
            if (workcell.ProcessId == 0 || workcell.ResourceId == 0)
                throw new ValidationException("工序与产线,未找到匹配的显示点".L10N());

             DisplayPoint displayPoint = AppRuntime.Service.Resolve<DisplayPointController>().GetDisplayPointList(new DisplayPointCriteria()
            {
                ResourceId = workcell.ResourceId,
                ProcessId = workcell.ProcessId,
            }).FirstOrDefault();

            if (displayPoint == null)
                throw new ValidationException("工序与产线,未找到匹配的显示点".L10N());
        }
    }
}
