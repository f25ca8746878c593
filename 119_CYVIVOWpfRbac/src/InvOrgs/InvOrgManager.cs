/*
 * Lets the signed-in user pick an inventory organization from those linked to their user id, shown
 * in a modal DevExpress dialog, and makes the choice current. The list view is filled before the
 * dialog opens. The Closing handler blocks an OK with no row selected, and when the current
 * organization is not one of the user's it offers to exit and log in again. After ShowDialog
 * returns, a changed choice is written to AppRuntime.InvOrg, the identity context and the user's
 * stored setting. Callers get the new InvOrg only when it differs from the current one; otherwise
 * they get null.
 */
using DevExpress.Xpf.Core;
using CYVIVO.AutoUI;
using CYVIVO.Domain;
using CYVIVO.Rbac.InvOrgs;
using CYVIVO.Rbac.Users;
using CYVIVO.View;
using CYVIVO.Wpf.Rbac.InvOrgs.Behaviors;
using System;
using System.Windows;

namespace CYVIVO.Wpf.Rbac.InvOrgs
{
    public class InvOrgManager
    {

        /// <summary>
        /// preChanging runs only when the chosen organization differs from the current one; if it
        /// returns false, the switch is aborted and the method returns null.
        /// </summary>
        public static InvOrg ChangeInvOrg(Func<bool> preChanging = null)
        {
            var identity = AppRuntime.Identity;

            ListLogicalView view = ViewFactory.CreateListView(typeof(InvOrg), "ListView");

            view.Data = AppRuntime.Service.Resolve<InvOrgController>().GetInvOrgsByUserId(AppRuntime.Identity.UserId);

            var dialog = new DXDialog()
            {
                Buttons = DialogButtons.OkCancel,
                Width = 500,
                Height = 400,
                Title = "选择库存组织".L10N(),
                ResizeMode = System.Windows.ResizeMode.NoResize
            };
            // Toggled on each cancel attempt while the organization is invalid. Starting from
            // false, the first cancel sets it to true and shows the exit prompt; the second sets
            // it back to false and just keeps the dialog open; the third prompts again.
            bool isFist = false;
            dialog.Closing += (s, e) =>
            {
                if (dialog.DialogResult == true && view.Current == null)
                {
                    ClientRuntime.MessageService.AskQuestion("请选择一个库存组织".L10N(), "提示".L10N());
                    e.Cancel = true;
                    return;
                }
                // Valid only when a current organization exists and the user still belongs to it;
                // a null AppRuntime.InvOrg counts as invalid.
                var IsUserInvOrg = AppRuntime.InvOrg.HasValue && AppRuntime.Service.Resolve<InvOrgController>().CheckUserInOrg(AppRuntime.Identity.UserId, AppRuntime.InvOrg.Value);

                if (dialog.DialogResult == false && !IsUserInvOrg)
                {           
                    isFist = !isFist;
                    if (!isFist)
                    {
                        e.Cancel = true;
                        return;
                    }
                    if (ClientRuntime.MessageService.AskQuestion("您的库存组织有误,即将退出程序，是否退出？".L10N(), "提示".L10N()))
                    {
                        ClientRuntime.Workbench.CloseAll();

                        (ClientRuntime.Workbench as Wpf.Workbench.Workbench).Hide();

                        // The close is cancelled and the dialog hidden instead, so ShowDialog is
                        // still pending while the login runs; if login fails, the application
                        // shuts down.
                        e.Cancel = true;
                        dialog.Hide();

                        if (!ClientApp.Current.Login())
                        {
                            Application.Current.Shutdown();
                        }

                    }
                    else
                    {
                        e.Cancel = true; ;
                    }

                }
            };

            dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // When the dialog is not the main window, it gets the switching title and the main
            // window as its owner.
            if (dialog != Application.Current.MainWindow)
            {
                dialog.Title = "切换库存组织".L10N();
                dialog.Owner = Application.Current.MainWindow;
            }
            view.AttachBehavior(new RowDoubleClickBehavior(dialog));
            dialog.Content = view.Control;

            // Button captions are localized once the dialog has loaded.
            dialog.Loaded += (s, e) =>
            {
                dialog.OkButton.Content = "确定".L10N();
                dialog.CancelButton.Content = "取消".L10N();
            };

            dialog.ShowDialog();

            if (dialog.DialogResult == true)
            {
                var selected = view.Current as InvOrg;
                if (selected == null)
                {
                    // An OK that still has no selection here shuts the application down after an
                    // error message, but only when no current organization exists at all.
                    if (AppRuntime.InvOrg == null)
                    {
                        DXMessageBox.Show("您的库存组织有误，请联系管理员！".L10N(), "", MessageBoxButton.OK, MessageBoxImage.Error);
                        Application.Current.Shutdown();

                    }
                    return null;
                }
                // Choosing the organization that is already current skips every update and falls
                // through to return null.
                if (AppRuntime.InvOrg != selected.Code)
                {
                    if (preChanging != null && !preChanging())
                    {
                        return null;
                    }
                    AppRuntime.InvOrg = selected.Code;
                    // Code and name are stored under "CurInvOrg" in the identity context alongside
                    // AppRuntime.InvOrg, and the choice is then saved for the user through
                    // UserController.
                    identity.Context["CurInvOrg"] = new CYVIVO.Security.InvOrg() { Code = selected.Code, Name = selected.Name };
                    if (AppRuntime.InvOrg != null)
                        AppRuntime.Service.Resolve<UserController>().SetCurInvOrg(identity.UserId, selected.Code);

                    return selected;
                }
            }

            // Cancel keeps the current organization; if it is missing or the user no longer
            // belongs to it, the application shuts down.
            if (dialog.DialogResult == false)
            {
                var IsUserInvOrg = AppRuntime.InvOrg != null && AppRuntime.Service.Resolve<InvOrgController>().CheckUserInOrg(AppRuntime.Identity.UserId, AppRuntime.InvOrg.Value);
                if (!IsUserInvOrg)
                {
                    Application.Current.Shutdown();
                }
            }
            return null;
        }

    }




}
