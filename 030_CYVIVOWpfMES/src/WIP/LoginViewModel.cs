/*
 * Collects a user name and password in a dialog and checks them with the authentication
 * controller. The constructor that takes an InitLoginModel builds the details view and shows it. A
 * close with a zero result is allowed only after verification passes. IsPass and LoginUser carry
 * the outcome back to the caller.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Security;
using CYVIVO.Security;
using CYVIVO.View.Workbench;

namespace CYVIVO.Wpf.MES.WIP
{
    /// <summary>
    /// 执行命令前的登录：创建时在对话框中输入账号与密码，由服务器验证；验证通过时 IsPass 为真，LoginUser 为登录的用户
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("登录")]
    public class LoginViewModel : ViewModel
    {
        /// <summary>
        /// No dialog is shown here; Model stays null and IsPass stays false.
        /// </summary>
        public LoginViewModel() { }

        /// <summary>
        /// 显示登录对话框（标题为命令与数据的名称），直到验证通过或取消
        /// </summary>
        public LoginViewModel(InitLoginModel model)
        {
            this.Model = model;
            var ui = new DetailsUITemplate(typeof(LoginViewModel), ViewConfig.DetailsViewGroup).CreateUI();
            ui.MainView.Data = this;
            ClientRuntime.Workbench.ShowDialog(ui.Control, w =>
            {
                // With a null model or name the title is trimmed, so no stray space is left, for
                // example " Save" becomes "Save".
                w.Title = "{0} {1}".FormatArgs(model?.ModelName, model?.CommandName).Trim();
                w.Width = 380;
                w.Height = 220;
                w.Closing += (s, e) =>
                {
                    // Only a zero Result runs verification; any other result closes the window
                    // unchecked.
                    if (w.Result != 0) return;
                    try
                    {
                        this.LoginUser = AppRuntime.Service.Resolve<AuthenticationController>().Verify(this.UserName, this.Password);
                        // A null user from Verify means the credentials were rejected.
                        this.IsPass = this.LoginUser != null;
                    }
                    catch (Exception exc)
                    {
                        ClientRuntime.MessageService.ShowException(exc);
                    }
                    // After a failed or throwing check the close is cancelled, so the dialog stays
                    // open for another try.
                    e.Cancel = !this.IsPass;
                };
            });
        }

        /// <summary>登录的参数</summary>
        public InitLoginModel Model { get; }

        /// <summary>验证是否通过</summary>
        public bool IsPass { get; private set; }

        /// <summary>验证通过的用户</summary>
        public LoginUser LoginUser { get; private set; }

        [Label("账号")]
        public static readonly Property<string> UserNameProperty = P<LoginViewModel>.Register(e => e.UserName);

        public string UserName
        {
            get { return this.GetProperty(UserNameProperty); }
            set { this.SetProperty(UserNameProperty, value); }
        }

        [Label("密码")]
        public static readonly Property<string> PasswordProperty = P<LoginViewModel>.Register(e => e.Password);

        public string Password
        {
            get { return this.GetProperty(PasswordProperty); }
            set { this.SetProperty(PasswordProperty, value); }
        }
    }
}
