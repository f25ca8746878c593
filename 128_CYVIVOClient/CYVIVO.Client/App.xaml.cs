/*
 * Reads the configuration, starts the client runtime and shows the login dialog. Only when the
 * dialog returns true is the pre-built main window made the application's MainWindow, shown and
 * given its toolbar items; otherwise the application shuts down. Exceptions left unhandled on the
 * UI thread go to the message service for the whole run.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using CYVIVO.Wpf;
using CYVIVO.Wpf.Alert.Controls;
using CYVIVO.Wpf.Rbac.InvOrgs.Controls;
using CYVIVO.Wpf.Rbac.Menus.Controls;
using CYVIVO.Wpf.Workbench;
using Microsoft.Extensions.Configuration;

namespace CYVIVO.Client
{
    /// <summary>
    /// 桌面客户端的入口：读取设置（appsettings.json；服务器 DataPortal.Url 默认为 http://127.0.0.1:5080/DataPortal），
    /// 启动客户端程序（运行时设为客户端，初始化每个模块），登录，然后打开主窗口，工具栏上是 119 的菜单、收藏、Web 入口与库存组织，112 的预警。
    /// </summary>
    public partial class App : Application
    {
        /// <summary>没有设置时的服务器地址</summary>
        public const string DefaultDataPortalUrl = "http://127.0.0.1:5080/DataPortal";

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Marking the exception as handled keeps the application running after the message is
            // shown, instead of letting WPF end the process.
            this.DispatcherUnhandledException += (s, args) =>
            {
                ClientRuntime.MessageService.ShowException(args.Exception);
                args.Handled = true;
            };

            // Later sources override earlier ones, so a DataPortal:Url in appsettings.json
            // replaces the in-memory default. The file is optional, so without it the default
            // address applies.
            var configuration = new ConfigurationBuilder()
                .AddInMemoryCollection(new Dictionary<string, string> { ["DataPortal:Url"] = DefaultDataPortalUrl })
                .SetBasePath(AppDomain.CurrentDomain.BaseDirectory)
                .AddJsonFile("appsettings.json", optional: true)
                .Build();

            var app = new ClientApp();
            app.Startup(configuration, typeof(App).Assembly);

            // 工作台在登录前建好：登录成功时 119 打开用户的自启动菜单
            var main = new MainWindow();
            var login = new LoginWindow(app);
            // A false or null result (the dialog closed without a confirmed login) ends the
            // application.
            if (login.ShowDialog() != true)
            {
                this.Shutdown();
                return;
            }

            this.MainWindow = main;
            this.ShutdownMode = ShutdownMode.OnMainWindowClose;
            main.Show();
            // 菜单取不到时（异常由 DispatcherUnhandledException 显示）主窗口仍然打开
            foreach (var item in new UIElement[] { new MenuBarItem(), new FavoriteBarItem(), new WebSSOBarItem(), new InvOrgBarItem(), new AlertBarItem() }) main.Bar.Children.Add(item);
        }
    }
}
