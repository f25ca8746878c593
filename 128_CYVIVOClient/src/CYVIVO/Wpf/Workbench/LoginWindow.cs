/*
 * Builds a fixed-width login form in code and asks ClientApp.Login to check the account and
 * password. A successful call sets DialogResult to true, which closes a window shown with
 * ShowDialog. A failure is logged, and the innermost exception message is shown in red under the
 * password, with the window left open for another try.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.Workbench
{
    /// <summary>
    /// 登录窗口：账号与密码，由客户端程序（ClientApp.Login）在服务器上验证；验证通过时 DialogResult 为真
    /// </summary>
    public class LoginWindow : Window
    {
        private readonly TextBox _user = new TextBox { Margin = new Thickness(4) };
        private readonly PasswordBox _password = new PasswordBox { Margin = new Thickness(4) };
        private readonly TextBlock _error = new TextBlock { Foreground = System.Windows.Media.Brushes.Red, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(4) };

        public LoginWindow(ClientApp app)
        {
            this.Title = "登录".L10N();
            this.Width = 380;
            // Only the height follows the content, so the height grows when a long error message
            // wraps.
            this.SizeToContent = SizeToContent.Height;
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            var grid = new Grid { Margin = new Thickness(16) };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            // Four auto-height rows: account, password, error text, and the login button.
            for (int i = 0; i < 4; i++) grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Add(grid, new Label { Content = "账号".L10N() }, 0, 0);
            Add(grid, _user, 0, 1);
            Add(grid, new Label { Content = "密码".L10N() }, 1, 0);
            Add(grid, _password, 1, 1);
            Add(grid, _error, 2, 1);
            // IsDefault lets Enter in either box trigger login.
            var login = new Button { Content = "登录".L10N(), IsDefault = true, MinWidth = 80, Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Right };
            Add(grid, login, 3, 1);
            this.Content = grid;

            login.Click += (s, e) =>
            {
                try
                {
                    // Login is expected to throw when the check fails; only a normal return counts
                    // as success.
                    app.Login(_user.Text, _password.Password);
                    // Setting DialogResult closes the window, but WPF throws if the window was not
                    // opened with ShowDialog.
                    this.DialogResult = true;
                }
                catch (Exception exc)
                {
                    AppRuntime.Logger.Error("登录失败", exc);
                    // GetBaseException shows the innermost cause, for example a server message
                    // wrapped in outer exceptions.
                    _error.Text = exc.GetBaseException().Message;
                }
            };
            // Focusing at Loaded puts the caret in the account box once the window is on screen.
            this.Loaded += (s, e) => _user.Focus();
        }

        private static void Add(Grid grid, UIElement element, int row, int column)
        {
            Grid.SetRow(element, row);
            Grid.SetColumn(element, column);
            grid.Children.Add(element);
        }
    }
}
