/*
 * Builds the main menu bar as a tree of bar items from the builder's client menus, and rebuilds it
 * on each builder refresh. Menus are visited in index order in a single pass. A dictionary keyed
 * by menu id makes sure each menu gets exactly one bar item, even when a child is visited before
 * its parent. Each item is attached to its parent's submenu, or to the root when it has no parent
 * id.
 */
using DevExpress.Xpf.Bars;
using CYVIVO.Common.Sort;
using CYVIVO.Domain;
using CYVIVO.Rbac.Menus;
using CYVIVO.Services;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Menu = CYVIVO.Rbac.Menus.Menu;

namespace CYVIVO.Wpf.Rbac.Menus.Controls
{
    /// <summary>
    /// MenuBarItem.xaml 的交互逻辑
    /// </summary>
    public partial class MenuBarItem : UserControl
    {
        private MenuBuilder builder = AppRuntime.Service.Resolve<MenuBuilder>();
        /// <summary>
        /// A private command instance is used here rather than the shared static one; it behaves
        /// the same way.
        /// </summary>
        private MenuCommand _Command = new MenuCommand();

        public MenuBarItem()
        {
            InitializeComponent();

            BuildItems();
            builder.Refreshed += (a, c) =>
            {
                BuildItems();
            };
        }

        private void BuildItems()
        {
            functionMenu.Items.Clear();

            // Used to find the parent's menu data when a placeholder parent item has to be
            // created; ToDictionary throws if two menus share an id.
            var allMenus = builder.ClientMenus.ToDictionary(p => p.Id);

            // The ids of all menus that have children; a menu whose id is in this list becomes a
            // submenu and not a button.
            List<double?> parentIds = builder.ClientMenus.Where(p => p.TreePId.HasValue).Select(p => p.TreePId).Distinct().ToList();

            var dic = new Dictionary<double, BarItem>();

            foreach (var entity in builder.ClientMenus.OrderBy(p => p.GetIndex()))
            {
                //先确认自己
                BarItem item;
                // An existing entry means this menu was already created as a placeholder parent
                // for an earlier child. It is kept as is and not rebuilt.
                if (!dic.TryGetValue(entity.Id, out item))
                {
                    if (parentIds.Any(p => p.Value == entity.Id))
                        item = new BarSubItem();
                    else
                        item = new BarButtonItem();

                    //菜單項目綁定切換事件
                    BindMenuToItem(item, entity);

                    dic.Add(entity.Id, item);
                }

                //否则将自己加到自己上级
                if (entity.TreePId.HasValue)
                {
                    BarItem p = null;
                    if (!dic.TryGetValue(entity.TreePId.Value, out p))
                    {
                        p = new BarSubItem();

                        Menu parent = null;
                        // If the parent id is not among the client menus, the placeholder stays
                        // unbound and is never visited, so its children never reach the bar.
                        if (allMenus.TryGetValue(entity.TreePId.Value, out parent))
                            BindMenuToItem(p, parent);

                        dic.Add(entity.TreePId.Value, p);
                    }

                    var subMenu = p as BarSubItem;
                    if (subMenu != null)
                    {
                        subMenu.Items.Add(item);
                    }
                }
                else
                {
                    //加添到根上
                    functionMenu.Items.Add(item);
                }
            }
        }

        private void BindMenuToItem(BarItem barItem, Menu m)
        {
            // Only menus with a module key or a URL get a click command; pure grouping menus just
            // expand.
            if (m.ModuleKey.IsNotEmpty() || m.Url.IsNotEmpty())
            {
                barItem.Command = _Command;
                barItem.CommandParameter = m;
            }

            if (m.ModuleKey.IsNotEmpty())
            {
                var currentModel = CYVIVO.MetaModel.CommonModel.Modules.FindModule(m.ModuleKey);
                var moduleMeta = currentModel as CYVIVO.MetaModel.WPFModuleMeta;
                if (moduleMeta != null)
                {
                    // As a side effect, the module's metadata takes this menu's label.
                    moduleMeta.MenuLabel = m.Label;
                }
            }
            barItem.GlyphTemplate = builder.CreateGlyphTemplate(m.Icon);
            barItem.SetResourceBinding(BarItem.ContentProperty, m.Label);
        }

        private void MainMenuItem_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Always shows the single shared menu page.
            ClientRuntime.Workbench.ShowView(MenuPage.Instance);
        }
    }
}
