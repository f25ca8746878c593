/*
 * Returns to the main screen. It finds the module registered for MainViewModel, closes that
 * module's open view in the workbench, and shows the module again with a new MainUIForm titled
 * with the module label.
 */
using CYVIVO.MetaModel;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs.ViewModels;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace CYVIVO.Wpf.MES.ProductionNotes.Commands {
    public class ReturnMainViewCommand : ICommand {

#pragma warning disable 67
        public event EventHandler CanExecuteChanged;
#pragma warning restore 67

        public bool CanExecute(object parameter) {
            return true;
        }

        public void Execute(object parameter) {
            ModuleMeta module = CommonModel.Modules.FindModule(typeof(MainViewModel));
            var _view = ClientRuntime.Workbench.GetViewContent(module?.Key);
            // Execute expects a view for the module to be open, because _view.ViewId is read
            // without a null check.
            ClientRuntime.Workbench.Close(_view.ViewId);
            ClientRuntime.Workbench.ShowView(module?.Key, v => {
                v.Title = module.Label;
                var ctl = new MainUIForm();                
                return ctl;
            });

        }
    }
}
