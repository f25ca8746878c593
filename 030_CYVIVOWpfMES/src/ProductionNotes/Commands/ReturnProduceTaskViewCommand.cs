/*
 * Switches the main module's view to the produce-task screen. It finds the module registered for
 * MainViewModel, closes that module's current view and reopens the same key. The reopened view is
 * a ProduceTaskControl whose title is the localized module label.
 */
using CYVIVO.MetaModel;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace CYVIVO.Wpf.MES.ProductionNotes.Commands {
    public class ReturnProduceTaskViewCommand : ICommand {

#pragma warning disable 67
        public event EventHandler CanExecuteChanged;
#pragma warning restore 67

        public bool CanExecute(object parameter) {
            return true;
        }

        public void Execute(object parameter) {
            ModuleMeta module = CommonModel.Modules.FindModule(typeof(MainViewModel));
            var _view = ClientRuntime.Workbench.GetViewContent(module?.Key);
            // A view for the module must already be open, because _view.ViewId is read without a
            // null check.
            ClientRuntime.Workbench.Close(_view.ViewId);
            ClientRuntime.Workbench.ShowView(module?.Key, v => {
                v.Title = module.Label.L10N();
                var ctl = new ProduceTaskControl();
                // Each execution binds a new ProduceTaskViewModel, so nothing from an earlier
                // produce-task screen carries over.
                ctl.DataContext = new ProduceTaskViewModel();
                return ctl;
            });
        }
    }
}
