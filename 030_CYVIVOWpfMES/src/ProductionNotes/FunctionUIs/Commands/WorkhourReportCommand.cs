/*
 * Swaps the production-note module's current view for a work-hour report form. CanExecute requires
 * the "工时上报" permission on the module owning MainViewModel. Execute builds a
 * WorkhourReportViewModel from the selected BaseProcessViewModel, closes the current view, and
 * shows the form under the same module key.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Rbac;
using CYVIVO.Security;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using System;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.Commands
{
    /// <summary>
    /// 工时上报命令
    /// </summary>
    public class WorkhourReportCommand : System.Windows.Input.ICommand
    {
        public event EventHandler CanExecuteChanged;        

        public bool CanExecute(object parameter)
        { 
            string moduleKey = AppRuntime.Service.Resolve<IFindModule>().FindModuleKey(typeof(MainViewModel));
            if (!PermissionService.HasCommand(moduleKey, moduleKey, "工时上报"))
                return false;
            return true;  
        }

        public void Execute(object parameter)
        {
            BaseProcessViewModel uiModel = parameter as BaseProcessViewModel;
            if (uiModel == null)
                throw new ValidationException("界面数据异常，请重新打开页面。".L10N());

            ModuleMeta module = CommonModel.Modules.FindModule(typeof(MainViewModel));

            // The report model is built from the whole process view model, and MarkSaved marks its
            // initial values as clean.
            WorkhourReportViewModel newModel = new WorkhourReportViewModel(uiModel);
            newModel.MarkSaved();

            var oldView = ApplicationServices.ClientRuntime.Workbench.GetViewContent(module?.Key);
            // The old view is closed first, so ShowView opens the form as the module's only view,
            // titled with the module's label.
            ApplicationServices.ClientRuntime.Workbench.Close(oldView.ViewId);
            ApplicationServices.ClientRuntime.Workbench.ShowView(module?.Key, v =>
            {
                v.Title = module.Label;
                WorkhourReportForm form = new WorkhourReportForm();
                form.DataContext = newModel;
                return form;
            });

        }
    }
}
