using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CYVIVO.Common.Platform;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.Menus;
using Menu = CYVIVO.Rbac.Menus.Menu;

namespace CYVIVO.Wpf.Workbench
{
    /// <summary>
    /// 主窗口：左边是菜单（103 的菜单，经数据门户从服务器取得；取不到时为模块登记的界面模块），右边是工作台的页签。
    /// 点菜单项时按它的模块键找到模块（CommonModel.Modules），由工作台打开模块的界面（Workbench.OpenModule）。
    /// </summary>
    public class MainWindow : Window
    {
        private readonly TreeView _menuTree = new TreeView { Width = 240 };
        private readonly TextBlock _status = new TextBlock { Margin = new Thickness(8, 2, 8, 2) };

        public MainWindow()
        {
            this.Title = AppRuntime.Config.Get("Client.Title", "CYVIVO").L10N();
            this.Width = 1280;
            this.Height = 800;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            var documents = new TabControl();
            this.Workbench = new Workbench(this, documents);
            ClientRuntime.Workbench = this.Workbench;

            var statusBar = new System.Windows.Controls.Primitives.StatusBar();
            statusBar.Items.Add(_status);
            var dock = new DockPanel();
            DockPanel.SetDock(statusBar, System.Windows.Controls.Dock.Bottom);
            dock.Children.Add(statusBar);
            DockPanel.SetDock(_menuTree, System.Windows.Controls.Dock.Left);
            dock.Children.Add(_menuTree);
            dock.Children.Add(documents);
            this.Content = dock;

            _menuTree.MouseDoubleClick += (s, e) => this.OpenSelected();
            _menuTree.KeyDown += (s, e) => { if (e.Key == System.Windows.Input.Key.Enter) this.OpenSelected(); };
            this.Loaded += (s, e) => this.LoadMenus();
        }

        /// <summary>工作台</summary>
        public Workbench Workbench { get; }

        /// <summary>
        /// 菜单：103 的 MenuController（客户端的控制器是数据门户的代理）给出本平台的菜单树；取不到时列出登记的界面模块
        /// </summary>
        public void LoadMenus()
        {
            _menuTree.Items.Clear();
            _status.Text = AppRuntime.Identity?.Name;
            IList<Menu> menus = null;
            try
            {
                menus = AppRuntime.Service.Resolve<MenuController>().GetPlatformMenu(Platform.Wpf).Cast<Menu>().ToList();
            }
            catch (Exception exc)
            {
                AppRuntime.Logger.Error("菜单加载失败", exc);
                _status.Text = "菜单加载失败：{0}".L10nFormat(exc.GetBaseException().Message);
            }
            if (menus != null && menus.Count > 0)
            {
                foreach (var item in CreateMenuItems(menus, null)) _menuTree.Items.Add(item);
                return;
            }
            foreach (var module in CommonModel.Modules.Roots.OfType<WPFModuleMeta>())
                _menuTree.Items.Add(CreateModuleItem(module));
        }

        private static IEnumerable<TreeViewItem> CreateMenuItems(IList<Menu> menus, double? parentId)
        {
            foreach (var menu in menus.Where(m => m.TreePId == parentId).OrderBy(m => m.TreeIndex, StringComparer.Ordinal).ThenBy(m => m.Label, StringComparer.Ordinal))
            {
                var item = new TreeViewItem { Header = menu.Label.L10N(), Tag = menu };
                foreach (var child in CreateMenuItems(menus, menu.Id)) item.Items.Add(child);
                yield return item;
            }
        }

        private static TreeViewItem CreateModuleItem(ModuleMeta module)
        {
            var item = new TreeViewItem { Header = module.Label.L10N(), Tag = module };
            foreach (var child in module.Children) item.Items.Add(CreateModuleItem(child));
            return item;
        }

        private void OpenSelected()
        {
            var item = _menuTree.SelectedItem as TreeViewItem;
            try
            {
                if (item?.Tag is Menu menu) this.OpenMenu(menu);
                else if (item?.Tag is WPFModuleMeta module && module.Children.Count == 0) this.Workbench.OpenModule(module);
            }
            catch (Exception exc)
            {
                ClientRuntime.MessageService.ShowException(exc);
            }
        }

        /// <summary>
        /// 打开菜单项：按它的模块键找到模块，由工作台打开模块的界面（菜单分组没有模块键，只展开）
        /// </summary>
        public void OpenMenu(Menu menu)
        {
            if (menu.ModuleKey.IsNullOrEmpty()) return;
            var module = CommonModel.Modules.FindModule(menu.ModuleKey) as WPFModuleMeta;
            if (module == null)
            {
                ClientRuntime.MessageService.ShowWarning("菜单 {0} 的模块 {1} 不在本客户端中".L10nFormat(menu.Label, menu.ModuleKey));
                return;
            }
            this.Workbench.OpenModule(module, menu.Target);
        }
    }
}
