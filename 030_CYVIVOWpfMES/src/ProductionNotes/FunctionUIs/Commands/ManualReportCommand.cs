/*
 * Opens the manual report form for processes where manual reporting is allowed. Execute checks, in
 * order: the parameter type; that the process's PrimaryName is one of six listed values; and, for
 * 拉丝 and 预干燥, that the production note is in state 生产中. Only then does it build a
 * ManualReportViewModel, preset IsStorage for pattern-grass notes, mark it saved, and show a
 * ManualReportForm in place of the main module's workbench view. CanExecute checks only the "手工报工"
 * permission.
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
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.Commands
{
    public class ManualReportCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {

            string moudlekey = AppRuntime.Service.Resolve<IFindModule>().FindModuleKey(typeof(MainUIs.ViewModels.MainViewModel));
            if (!PermissionService.HasCommand(moudlekey, moudlekey, "手工报工"))
                return false;
            return true;
        }

        public void Execute(object parameter)
        {
            if (!(parameter is BaseProcessViewModel uiModel)) throw new ValidationException("界面数据异常，请重新打开页面。".L10N());

            {
                // The lookup is by enum value; for example, 打PRT passes, while 喷丝 is not listed
                // and throws. The error message shows the ProcessName label.
                var processName = new List<ProcessNameEnum>() { ProcessNameEnum.称胶, ProcessNameEnum.拉丝, ProcessNameEnum.打PU, ProcessNameEnum.包装, ProcessNameEnum.打PRT, ProcessNameEnum.预干燥 };
                if (!processName.Contains(uiModel.SilkWOProdNote.ProductionNote.Process.PrimaryName))
                    throw new ValidationException("当前工序[{0}]不能使用手工报工功能。".L10nFormat(uiModel.SilkWOProdNote.ProcessName));


                // 拉丝、预干燥需开工后才能报工
                if (uiModel.SilkWOProdNote.ProductionNote.Process.PrimaryName == ProcessNameEnum.拉丝 || uiModel.SilkWOProdNote.ProductionNote.Process.PrimaryName == ProcessNameEnum.预干燥)
                {
                    // The other listed processes skip this state check and can report in any
                    // state.
                    if (uiModel.SilkWOProdNote.ProductionNote.State != ProdNoteState.生产中)
                        throw new ValidationException("请先开工再报工！".L10N());
                }

            }

            // The null-conditional chain with ?? false treats a missing note or production note as
            // not pattern grass.
            var isPatternGrass = uiModel.SilkWOProdNote?.ProductionNote?.IsPatternGrass ?? false;
            var module = CommonModel.Modules.FindModule(typeof(MainUIs.ViewModels.MainViewModel));
            var viewModel = new ManualReportViewModel(uiModel);
            // Only a true flag sets IsStorage to 是; otherwise the value stays as the constructor
            // left it.
            if (isPatternGrass)
                viewModel.IsStorage = YesNo.是;
            // MarkSaved follows the IsStorage preset, so the preset is included in the state
            // marked as saved.
            viewModel.MarkSaved();

            var content = ClientRuntime.Workbench.GetViewContent(module?.Key);
            // The module's current view is closed before ShowView reuses the same key for the
            // form.
            ClientRuntime.Workbench.Close(content.ViewId);
            ClientRuntime.Workbench.ShowView(module?.Key, v =>
            {
                v.Title = module.Label;
                var win = new ManualReportForm();
                win.DataContext = viewModel;
                return win;
            });
        }
    }
}
