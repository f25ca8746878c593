/*
 * Replaces the production-note module's current workbench view with a fresh view built from the
 * data context carried by a ReturnPreviousViewModel. The command is always executable, with no
 * permission check.
 */
using CYVIVO.MetaModel;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs;
using System;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.Commands
{
    /// <summary>
    /// 返回上一界面命令
    /// </summary>
    public class ReturnPreviousViewCommand : System.Windows.Input.ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        { 
            return true;  
        }

        public void Execute(object parameter)
        {
            ReturnPreviousViewModel vm = parameter as ReturnPreviousViewModel;
            ModuleMeta module = CommonModel.Modules.FindModule(typeof(MainViewModel));
            var oldView = ApplicationServices.ClientRuntime.Workbench.GetViewContent(module?.Key);
            // The existing view for the module key is closed before ShowView opens a view under
            // the same key. The new UserControl is created from the context's UserCtlType and
            // reuses that same data context, so the earlier state reappears.
            ApplicationServices.ClientRuntime.Workbench.Close(oldView.ViewId);
            ApplicationServices.ClientRuntime.Workbench.ShowView(module?.Key, v =>
            {
                v.Title = module.Label;
                UserControl wi = Activator.CreateInstance(vm.DataContext.UserCtlType) as UserControl;
                wi.DataContext = vm.DataContext;
                return wi;
            });
        }
    }
}
