/*
 * The main window lays out the toolbar at the top, a status bar at the bottom, and the workbench's
 * TabControl filling the middle. Constructing it creates the Workbench and registers that
 * Workbench as ClientRuntime.Workbench, so later code can reach the workbench without a reference
 * to the window.
 */
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.Workbench
{
    /// <summary>
    /// 主窗口：上方是工具栏（Bar：程序放入界面模块的工具栏项，如 119 的菜单 MenuBarItem、收藏 FavoriteBarItem 与 Web 入口
    /// WebSSOBarItem；菜单项按它的模块键找到模块，由工作台打开模块的界面），下方是状态栏，中间是工作台的页签。
    /// </summary>
    public class MainWindow : Window
    {
        private readonly TextBlock _status = new TextBlock { Margin = new Thickness(8, 2, 8, 2) };

        public MainWindow()
        {
            // The title comes from the configuration key Client.Title, defaulting to "CYVIVO", and
            // is then localized.
            this.Title = AppRuntime.Config.Get("Client.Title", "CYVIVO").L10N();
            this.Width = 1280;
            this.Height = 800;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            var documents = new TabControl();
            this.Workbench = new Workbench(this, documents);
            // Registering here is what lets pages without their own workbench close through
            // ClientRuntime.Workbench.
            ClientRuntime.Workbench = this.Workbench;

            var statusBar = new System.Windows.Controls.Primitives.StatusBar();
            statusBar.Items.Add(_status);
            var dock = new DockPanel();
            DockPanel.SetDock(this.Bar, System.Windows.Controls.Dock.Top);
            dock.Children.Add(this.Bar);
            DockPanel.SetDock(statusBar, System.Windows.Controls.Dock.Bottom);
            dock.Children.Add(statusBar);
            // In a DockPanel the last child fills the remaining space, so the tabs must be added
            // after the toolbar and the status bar.
            dock.Children.Add(documents);
            this.Content = dock;

            // The name is read at Loaded; with no identity set, the status text stays empty.
            this.Loaded += (s, e) => _status.Text = AppRuntime.Identity?.Name;
        }

        /// <summary>工作台</summary>
        public Workbench Workbench { get; }

        /// <summary>工具栏：界面模块的工具栏项</summary>
        public StackPanel Bar { get; } = new StackPanel { Orientation = Orientation.Horizontal };
    }
}
