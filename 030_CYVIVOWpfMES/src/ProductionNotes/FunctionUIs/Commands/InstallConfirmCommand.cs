/*
 * Lets the operator confirm that the selected spin plate is installed. Execute takes the plate
 * from the view model and shows a dialog holding a single TextBox. All the work happens in the
 * dialog's Closing handler. The typed ID is trimmed and looked up as a fixture account, and the
 * account must share the plate's FixtureEncodeId. Only then does
 * SilkWorkOrderController.InstallConfirm run and the plate list reload. CanExecute gates the
 * command on the main module's "安装确认" permission.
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
using CYVIVO.Wpf.Workbench;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.Commands
{
    public class InstallConfirmCommand:ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            string moudlekey = AppRuntime.Service.Resolve<IFindModule>().FindModuleKey(typeof(MainUIs.ViewModels.MainViewModel));
            if (!PermissionService.HasCommand(moudlekey, moudlekey, "安装确认"))
                return false;
            return true;
        }

        /// <summary>
        /// 确认所选喷丝板已安装：输入所装工治具的ID（须是该喷丝板发布ID的台账），服务端把喷丝板置为已安装、工治具置为使用中，再刷新喷丝板。
        /// </summary>
        public void Execute(object parameter)
        {
            // The "as" cast yields null for a wrong type, so a wrong parameter and an empty
            // selection both produce the same message.
            var uiModel = parameter as BaseProcessViewModel;
            if (uiModel == null || uiModel.SelProductSpinPlate == null)
                throw new ValidationException("请选择需要安装确认的喷丝板信息。".L10N());
            // The plate is captured before the dialog opens, so the Closing handler acts on the
            // plate selected at that moment, even if the selection changes later.
            var plate = uiModel.SelProductSpinPlate;
            var codeBox = new TextBox { Height = 40, FontSize = 18, VerticalContentAlignment = VerticalAlignment.Center };
            // A new GUID in "N" format is used as the dialog key, so each call gets its own key.
            ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString("N"), codeBox, v =>
            {
                v.Title = "安装确认：请输入工治具ID".L10N();
                v.Width = 500;
                v.Height = 200;
                v.Closing += (o, e) =>
                {
                    // Only a Result of zero goes on to the lookup; any other result lets the
                    // dialog close with no server call.
                    if (v.Result != 0) return;
                    var account = AppRuntime.Service.Resolve<CYVIVO.Fixtures.Fixtures.Accounts.FixtureAccountController>().GetFixtureAccount(codeBox.Text.Trim());
                    // Both an unknown ID and an account of another fixture encode are rejected;
                    // for example, a plate with FixtureEncodeId 7 and an account with 9 fails.
                    if (account == null || account.FixtureEncodeId != plate.FixtureEncodeId)
                    {
                        ClientRuntime.MessageService.ShowError("工治具[{0}]不存在或不是喷丝板[{1}]的工治具。".L10nFormat(codeBox.Text.Trim(), plate.FixtureEncodeCode));
                        // Setting Cancel keeps the dialog open, so the operator can correct the ID
                        // and try again.
                        e.Cancel = true;
                        return;
                    }
                    // This passes the plate Id, the note's ProductionNoteId and the account Id.
                    // The reload runs after the call, so if InstallConfirm throws, the list is not
                    // refreshed.
                    AppRuntime.Service.Resolve<SilkWorkOrderController>().InstallConfirm(plate.Id, uiModel.SilkWOProdNote.ProductionNoteId, account.Id);
                    uiModel.InitProductSpinPlates();
                };
            });
        }
    }
}
