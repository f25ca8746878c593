/*
 * Opens the loading-collection screen for the current process. Execute wraps the caller's view
 * model in a LoadingCollectionViewModel and copies the work-order production note and its Id onto
 * it. It builds a details UI from DetailsUITemplate for the main module and sets the same model as
 * that UI's data. It then replaces the module's workbench view with a LoadingCollectionForm that
 * hosts the details control. CanExecute depends only on the "上料采集" permission.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using CYVIVO.Core.Lib;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Fixtures;
using CYVIVO.Fixtures.FixtureDemands;
using CYVIVO.MetaModel;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.SilkWorkOrders.Enum;
using CYVIVO.Rbac;
using CYVIVO.Rbac.Users;
using CYVIVO.Resources;
using CYVIVO.Security;
using CYVIVO.Services;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.Commands
{
    public class LoadingCollectionCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {

            string moudlekey = AppRuntime.Service.Resolve<IFindModule>().FindModuleKey(typeof(MainUIs.ViewModels.MainViewModel));
            if (!PermissionService.HasCommand(moudlekey, moudlekey, "上料采集"))
                return false;
            return true;
        }

        public void Execute(object parameter)
        {
            // Only the parameter type is checked here; this command applies no process or state
            // restriction.
            if (!(parameter is BaseProcessViewModel uiModel)) throw new ValidationException("请选择需要更换的喷丝板信息。".L10N());

            var module = CommonModel.Modules.FindModule(typeof(MainUIs.ViewModels.MainViewModel));
            var viewModel = new LoadingCollectionViewModel(uiModel);
            // The note and its Id are assigned after construction and before MarkSaved.
            viewModel.SilkWOProdNoteId = uiModel.SilkWOProdNote.Id;
            viewModel.SilkWOProdNote = uiModel.SilkWOProdNote;
            viewModel.MarkSaved();
            // The details UI is created for module.Key, and its MainView is cast to
            // DetailLogicalView. The same viewModel object is both this view's Data and the form's
            // DataContext, so both show one state.
            var viewControl = new DetailsUITemplate<LoadingCollectionViewModel>(module.Key).CreateUI();
            var detailView = viewControl.MainView as DetailLogicalView;
            detailView.Data = viewModel;

            var content = ClientRuntime.Workbench.GetViewContent(module?.Key);
            ClientRuntime.Workbench.Close(content.ViewId);
            ClientRuntime.Workbench.ShowView(module?.Key, v =>
            {
                v.Title = module.Label;
                var win = new LoadingCollectionForm();
                // The generated control is added to the form's gridLoadingCollection panel inside
                // the ShowView factory.
                win.gridLoadingCollection.Children.Add(viewControl.Control);
                win.DataContext = viewModel;
                return win;
            });
        }
    }
}
