using System;
using System.Collections.Generic;
using System.Windows;
using CYVIVO.Wpf;
using CYVIVO.Wpf.Workbench;
using Microsoft.Extensions.Configuration;

namespace CYVIVO.Client
{
    /// <summary>
    /// 桌面客户端的入口：读取设置（appsettings.json；服务器 DataPortal.Url 默认为 http://127.0.0.1:5080/DataPortal），
    /// 启动客户端程序（运行时设为客户端，初始化每个模块），登录，然后打开带菜单的主窗口。
    /// </summary>
    public partial class App : Application
    {
        /// <summary>没有设置时的服务器地址</summary>
        public const string DefaultDataPortalUrl = "http://127.0.0.1:5080/DataPortal";

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            this.DispatcherUnhandledException += (s, args) =>
            {
                ClientRuntime.MessageService.ShowException(args.Exception);
                args.Handled = true;
            };

            var configuration = new ConfigurationBuilder()
                .AddInMemoryCollection(new Dictionary<string, string> { ["DataPortal:Url"] = DefaultDataPortalUrl })
                .SetBasePath(AppDomain.CurrentDomain.BaseDirectory)
                .AddJsonFile("appsettings.json", optional: true)
                .Build();

            var app = new ClientApp();
            app.Startup(configuration, typeof(App).Assembly);

            var login = new LoginWindow(app);
            if (login.ShowDialog() != true)
            {
                this.Shutdown();
                return;
            }

            var main = new MainWindow();
            this.MainWindow = main;
            this.ShutdownMode = ShutdownMode.OnMainWindowClose;
            main.Show();
        }
    }
}
