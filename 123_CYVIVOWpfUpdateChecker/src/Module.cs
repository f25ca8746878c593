/*
 * Schedules a repeating check after application startup that downloads Manifest.xml from the
 * configured update address and compares its "main" entries with the local Manifest.xml. When the
 * server lists a newer version, a topmost notice window is shown. The notice offers to close it,
 * or to start the configured updater executable and shut the application down. The timer is
 * created only when Client.UpdateAddress is set, and each tick reads that address from
 * configuration again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using DevExpress.Xpf.Core;
using System.Timers;
using static CYVIVO.Manifest;
using System.IO;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using System.Net;

namespace CYVIVO.Wpf.UpdateChecker
{
    using CYVIVO.Modules;
    public class Module : UIModule
    {
        private  System.Timers.Timer _timer;
        public override void Initialize(IApp app)
        {
            app.StartupCompleted += App_StartupCompleted;
        }

        private void App_StartupCompleted(object sender, EventArgs e)
        {
            // Without an update address nothing is scheduled, so no checks run for the rest of the
            // session.
            if (AppRuntime.Config.Get("Client.UpdateAddress").IsNotEmpty())
            {
                _timer = new System.Timers.Timer();
                // The interval comes from Client.CheckUpdateMinutes, 120 minutes by default, which
                // is 7,200,000 ms. AutoReset is left at its default of true, so the check repeats
                // every interval.
                _timer.Interval = TimeSpan.FromMinutes(AppRuntime.Config.Get("Client.CheckUpdateMinutes", 120)).TotalMilliseconds;
                _timer.Elapsed += _timer_Elapsed;
                _timer.Start();
            }
            else
            {
                AppRuntime.Logger.Warn("未设置Client.UpdateAddress，将不检查客户端更新");
            }

        }

        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                var address = AppRuntime.Config.Get("Client.UpdateAddress");
                using (WebClient webClient = new WebClient())
                {

                    // Setting BaseAddress lets the relative "Manifest.xml" Uri below resolve
                    // against the update address.
                    webClient.BaseAddress = address;
                    using (MemoryStream memoryStream = new MemoryStream(webClient.DownloadData(new Uri("Manifest.xml", UriKind.Relative))))
                    {
                        // Only server entries named main, in any letter case, start the
                        // comparison. The local list keeps every module so that referenced modules
                        // can also be matched by name.
                        var serverMainModules = Manifest.Load(memoryStream).Where(p => p.Name.EqualsIgnoreCase("main"));
                        var localManifest = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Manifest.xml");
                        Manifest.EnsureManifestFile(localManifest);
                        var localModules = Manifest.Load(File.OpenRead(localManifest));
                        if (NeedUpdate(localModules, serverMainModules))
                        {
                            // Elapsed is raised on a thread-pool thread, so the WPF window is
                            // built through the client's main-thread helper.
                            ClientRuntime.MainThread.InvokeIfRequired(() =>
                            {
                                // The last argument is in seconds, so the notice closes by itself
                                // after two minutes.
                                DoShowInstantMessage("检查到更新，请及时更新程序".L10N(), "示例制造运营管理".L10N(), 120);
                            });
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void RunUpdate()
        {
            // The updater name defaults to S-MOM.exe and is resolved against the application base
            // directory. The application shuts down right after the process starts.
            var exeName = AppRuntime.Config.Get<string>("Client.UpdateExe", "S-MOM.exe");
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exeName)));
            Application.Current.Shutdown();
        }

        private void DoShowInstantMessage(string message, string caption, int timeout)
        {
            var wnd = new DXWindow();

            var panel = new DockPanel();
            var buttonPanel = new StackPanel();
            buttonPanel.Orientation = Orientation.Horizontal;
            DockPanel.SetDock(buttonPanel, System.Windows.Controls.Dock.Bottom);
            buttonPanel.HorizontalAlignment = HorizontalAlignment.Right;
            var btqx = new Button();
            btqx.MinWidth = 80;
            btqx.Content = "关闭".L10N();
            btqx.Click += (s, e) => wnd.Close();
            btqx.Margin = new Thickness(10);
            var bt = new Button();
            bt.MinWidth = 80;
            bt.Content = "马上更新".L10N();
            bt.IsDefault = true;
            bt.Click += (s, e) =>
            {
                wnd.Close();
                RunUpdate();
            };
            bt.Margin = new Thickness(10);
            buttonPanel.Children.Add(btqx);
            buttonPanel.Children.Add(bt);
            panel.Children.Add(buttonPanel);

            var msg = new TextBox();
            msg.IsReadOnly = true;
            msg.Background = Brushes.Transparent;
            msg.BorderThickness = new Thickness(0);
            panel.Children.Add(msg);

            msg.Margin = new Thickness(40, 10, 40, 10);
            msg.TextWrapping = TextWrapping.Wrap;
            msg.Text = message;

            // The countdown starts in Loaded, so the timeout runs from when the window appears
            // rather than from when it is built.
            var timer = new DispatcherTimer();
            wnd.Title = caption ?? "提示信息".L10N();
            wnd.Topmost = true;
            wnd.Loaded += (s, e) =>
            {
                timer.Interval = new TimeSpan(0, 0, timeout);
                timer.Tick += (x, y) => wnd.Close();
                timer.Start();
            };

         
            wnd.MaxWidth = 600;
            wnd.MinWidth = 380;
            wnd.MinHeight = 180;
            wnd.SizeToContent = SizeToContent.WidthAndHeight;
            wnd.ShowInTaskbar = false;
            wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            wnd.Content = panel;
            wnd.Topmost = true;
            wnd.Show();
        }

        /// <summary>
        /// Returns true at the first server module that needs an update. Its references are checked
        /// first by calling this method on them, so nested references are checked too. Next, the
        /// module itself is compared unless it is named AutoUpdator. A server module with no local
        /// module of the same name also counts as needing an update.
        /// </summary>
        private bool NeedUpdate(IEnumerable<ModuleInfo> local, IEnumerable<ModuleInfo> server)
        {
           
            foreach (var serverModule in server)
            {
                if (NeedUpdate(local, serverModule.Reference))
                {
                    return true;
                }
                if (!serverModule.Name.EqualsIgnoreCase("AutoUpdator"))
                {
                    var localModule = local.FirstOrDefault(p => p.Name.EqualsIgnoreCase(serverModule.Name));
                    if (localModule == null || NeedUpdate(localModule, serverModule))
                    {
                        return true;
                    }
                }
            }

            return false;


        }

        /// <summary>
        /// Compares parsed versions. For example, server "1.2.0" against local "1.1.5" gives true.
        /// If either version string does not parse, the result is false, so no update is reported.
        /// </summary>
        private bool NeedUpdate(ModuleInfo local, ModuleInfo server)
        {
            if (Version.TryParse(server.Version, out Version sv))
            {
                return Version.TryParse(local.Version, out Version lv) && lv.CompareTo(sv) < 0;
            }

            return false;
        }
    }
}
