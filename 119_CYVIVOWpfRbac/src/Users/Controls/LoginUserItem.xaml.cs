/*
 * User control that shows a greeting with the current identity's name. The text is set at
 * construction and again whenever the workbench window becomes visible.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CYVIVO.Wpf.Workbench;

namespace CYVIVO.Wpf.Rbac.Users.Controls
{
    /// <summary>
    /// LoginUserItem.xaml 的交互逻辑
    /// </summary>
    public partial class LoginUserItem : UserControl
    {
        public LoginUserItem()
        {
            InitializeComponent();
            this.ShowLoginUser();

            (ClientRuntime.Workbench as Workbench.Workbench).IsVisibleChanged += (o, e) =>
            {
                // The sender is the workbench, cast to Window so its IsVisible flag can be read.
                var wpfWorkbench = (Window)o;
                if (wpfWorkbench.IsVisible)
                {
                    this.ShowLoginUser();//workbench从不可见转为可见,  需重新刷新界面上的 LoginUser
                }
            };
        }

        private void ShowLoginUser()
        {
            // With no identity, the greeting text is left unchanged instead of greeting a null
            // name.
            if (AppRuntime.Identity == null)
            {
                return;
            }
            var userName = AppRuntime.Identity.Name;
            this.txtbUser.Text = "你好，{0}".L10nFormat(userName);
        }
    }
}
