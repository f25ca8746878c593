/*
 * Shows a modal change-password dialog built from a generated detail view over ChangePwdViewModel,
 * which holds the user, the old password and two new-password entries. The OK handler rejects new
 * passwords that don't match or equal the old one and keeps the dialog open; otherwise it asks the
 * user controller to update the password. The Closing handler validates the model and blocks an OK
 * close while any rule is broken. The entity config adds a rule that both new entries must match,
 * and the view config shows the password fields with a password editor, leaving out the old
 * password in the LDAP group.
 */
using System;
using DevExpress.Xpf.Core;
using CYVIVO.AutoUI;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Users;
using CYVIVO.Services;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.Rbac.Users.Controls;
using System.Windows;

namespace CYVIVO.Wpf.Rbac.Users
{
    public class ChangePwd
    {
        public static void Execute(double userId)
        {
            // The DetailsView group is not the LDAP group, so this view includes the old-password
            // field.
            var view = AutoUI.ViewFactory.CreateDetailView(typeof(ChangePwdViewModel), "DetailsView");
            var displayData = new ChangePwdViewModel();
            // The loaded user is kept on the model, but the view config below does not display it.
            displayData.CurrentUser=RF.GetById<User>(userId);
            view.Data = displayData;
            var dialog = new DXDialog()
            {
                Width = 400,
                Height = 220,
                Title = "更改密码",
                ResizeMode = ResizeMode.NoResize,
                Content = view.Control,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            dialog.Loaded += (o, e) =>
            {
                dialog.OkButton.Content = "确定".L10N();
                dialog.CancelButton.Content = "取消".L10N();
            };
            // Validation blocks closing only when DialogResult is true, so a close without a true
            // result is never held back.
            dialog.Closing += (o, e) =>
            {
                var dst = Validator.Validate(view.Data);
                if (dst.Count > 0 && dialog.DialogResult==true)
                {
                    MessageBox.Show(dst.ToString(),"修改失败".L10N());
                    e.Cancel = true;
                }
            };

            // Each failed check sets e.Cancel and reactivates the dialog. Both comparisons use
            // string ==, so case matters. Example: if all three fields are null, the match check
            // passes and the next check rejects them as identical.
            dialog.OkButtonClick += (o, e) =>
            {
                if (displayData.NewPassword1 != displayData.NewPassword2)
                {
                    MessageBox.Show("两次输入密码不匹配！".L10N());
                    e.Cancel = true;
                    dialog.Activate();
                    return;
                }
                if (displayData.OldPassword == displayData.NewPassword1)
                {
                    MessageBox.Show("新旧密码不能相同！".L10N ());
                    e.Cancel = true;
                    dialog.Activate();
                    return;
                }

                 // Reached only when the two new entries match and differ from the old one; the
                 // old password is passed along to the controller.
                 AppRuntime.Service.Resolve<UserController>().UpdatePassword(userId, displayData.OldPassword, displayData.NewPassword1);
                if(displayData.OldPassword != displayData.NewPassword1)
                {
                    MessageBox.Show("密码修改成功".L10N());
                }
            };

            dialog.ShowDialog();
        }
    }
    /// <summary>
    /// Each of the four values is stored through a static registered Property and read or written
    /// with GetProperty and SetProperty.
    /// </summary>
    [RootEntity]
    [Label("修改密码")]
    public class ChangePwdViewModel:ViewModel
    {
        public static readonly Property<User> CurrentUserProperty = P<ChangePwdViewModel>.Register(e => e.CurrentUser);

        public User CurrentUser
        {
            get { return GetProperty(CurrentUserProperty); }
            set { SetProperty(CurrentUserProperty, value); }
        }


        public static readonly Property<string> OldPasswordProperty = P<ChangePwdViewModel>.Register(e => e.OldPassword);

        public string OldPassword
        {
            get { return GetProperty(OldPasswordProperty); }
            set { SetProperty(OldPasswordProperty, value); }
        }

        public static readonly Property<string> NewPassword1Property = P<ChangePwdViewModel>.Register(e => e.NewPassword1);

        public string NewPassword1
        {
            get { return GetProperty(NewPassword1Property); }
            set { SetProperty(NewPassword1Property, value); }
        }

        public static readonly Property<string> NewPassword2Property = P<ChangePwdViewModel>.Register(e => e.NewPassword2);

        public string NewPassword2
        {
            get { return GetProperty(NewPassword2Property); }
            set { SetProperty(NewPassword2Property, value); }
        }
    }

    class ChangePwdViewModelList : EntityList<ChangePwdViewModel>
    {
    }
    class ChangePwdViewModelConfig : CYVIVO.MetaModel.EntityConfig<ChangePwdViewModel>
    {
        protected override void AddValidations(CYVIVO.MetaModel.IValidationDeclarer rules)
        {
            rules.Add(new RuleHandler((IEntity o, RuleArgs e) =>
            {
                // The as-cast yields null for any entity that is not a ChangePwdViewModel.
                var d = o as ChangePwdViewModel;
                // Repeats the OK-button mismatch check as a model rule, setting a localized broken
                // description.
                if (d.NewPassword1 != d.NewPassword2)
                {
                    e.BrokenDescription = "两次输入的新密码不一致，请重新输入!".L10N();
                }
            }));
        }
    }

    class ChangePwdViewModelViewConfig : WPFViewConfig<ChangePwdViewModel>
    {
        public const  string LDAPView = "LDAPView";
        protected override void ConfigView()
        {
            using (View.OrderProperties(1))
            {
                // Only the LDAP group leaves out the old-password field; every other group shows
                // it first, ahead of the two new-password fields.
                if (this.ViewGroup != LDAPView)
                {
                    View.Property(p => p.OldPassword).HasLabel("旧密码:").ShowInDetail().UseEditor("Platform_Password");
                }
                View.Property(p => p.NewPassword1).HasLabel("新密码:").ShowInDetail().UseEditor("Platform_Password");
                View.Property(p => p.NewPassword2).HasLabel("确认新密码:").ShowInDetail().UseEditor("Platform_Password");

            }
        }
    }
}
