/*
 * Lets modules be dragged from a module grid onto a menu tree, turning each dropped module into a
 * new Menu that points at it. On attach, it reuses or installs a TreeListDragDropManager on the
 * menu tree and hooks that manager's DragOver, Drop and Dropped events. DragOver rejects duplicate
 * modules and drops into module menus, and reports the reason through the module grid's drag
 * manager. Drop picks the parent menu and swaps the dragged modules for newly created menus;
 * Dropped then expands the target node.
 */
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using CYVIVO.Common.Platform;
using CYVIVO.Domain;
using CYVIVO.Mda.Metadatas.Modules;
using CYVIVO.Rbac.Menus;
using CYVIVO.View;
using CYVIVO.Wpf.Common.Sort.Behavior;
using CYVIVO.Wpf.Common.Sort.Behaviors;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace CYVIVO.Wpf.Rbac.Menus.Behavior
{
    public class DropModuleBehavior : DragDropBehavior
    {
        private ListLogicalView _MenuView;
        /// <summary>
        /// AltSwitch defaults to true; the other constructor lets callers set it.
        /// </summary>
        public DropModuleBehavior() : base()
        {
            this.AltSwitch = true;
        }
        public DropModuleBehavior(bool altSwitch) : base()
        {
            this.AltSwitch = altSwitch;
        }
        /// <summary>
        /// Drag manager of the menu tree control, found or created on attach.
        /// </summary>
        TreeListDragDropManager _MenuViewBehavior { get; set; }
        /// <summary>
        /// Drag manager of the module grid, looked up lazily by SetTips and then cached.
        /// </summary>
        GridDragDropManager _ModuleViewBehavior { get; set; }
        protected override void AttachDragDropBehavior()
        {
            base.AttachDragDropBehavior();
        }
        protected override void OnAttachDragDropBehaviored()
        {
            _MenuView = this.View as ListLogicalView;
            _MenuView.Control.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.None;
            if (_MenuView != null)
            {
                var behaviors = DevExpress.Mvvm.UI.Interactivity.Interaction.GetBehaviors(_MenuView.Control);
                // A manager already on the control is reused, and only a new one gets the drag
                // hint template below.
                _MenuViewBehavior = behaviors.FirstOrDefault(f => f is TreeListDragDropManager) as TreeListDragDropManager;
                if (_MenuViewBehavior == null)
                {
                    _MenuViewBehavior = new TreeListDragDropManager() { AllowScrolling = true, AllowDrag = true, AllowDrop = true };
                    behaviors.Add(_MenuViewBehavior);
                    // The template's visual tree is a DragHintDataTemplate, and the template is
                    // sealed before it is assigned as the drag element template.
                    var fec = new FrameworkElementFactory(typeof(CYVIVO.Wpf.Common.Sort.Behaviors.DragHintDataTemplate));
                    var dtemplate = new DataTemplate();
                    dtemplate.VisualTree = fec;
                    dtemplate.Seal();
                    _MenuViewBehavior.DragElementTemplate = dtemplate;
                }
                _MenuViewBehavior.Drop += new DevExpress.Xpf.Grid.DragDrop.TreeListDropEventHandler(menuViewBehavior_Drop);
                _MenuViewBehavior.Dropped += MenuViewBehavior_Dropped;
                _MenuViewBehavior.DragOver += new DevExpress.Xpf.Grid.DragDrop.TreeListDragOverEventHandler(menuViewBehavior_DragOver);

            }
            base.OnAttachDragDropBehaviored();
        }

        private void MenuViewBehavior_Dropped(object sender, DevExpress.Xpf.Grid.DragDrop.TreeListDroppedEventArgs e)
        {
            // Expands the target node after a drop so newly added child menus are visible.
            var gridControl = this._MenuView.Control as GridControl;
            var view = gridControl.View as TreeListView;
            if (e.TargetNode != null)
            {
                view.ExpandNode(e.TargetNode.RowHandle);
            }
        }

        private void menuViewBehavior_Drop(object sender, DevExpress.Xpf.Grid.DragDrop.TreeListDropEventArgs e)
        {
            // Only the first dragged row is checked; if it is not a ModuleConfig, the drop passes
            // through unchanged.
            var dragModule = e.DraggedRows[0] as ModuleConfig;

            var targerMenu = e.TargetNode?.Content as Menu;
            if (dragModule != null)
            {
                // Current is set to the future parent because the new menus take their TreePId
                // from it. Before or after a row means that row's parent, found by its TreePId;
                // center means the row itself. For example, a drop on the center of menu 7, or
                // after a child of menu 7, both give the new menus TreePId 7.
                switch (e.DropTargetType)
                {
                    case DropTargetType.BeforeTargetRow:
                    case DropTargetType.AfterTargetRow:
                        _MenuView.Current = _MenuView.Data.Find(targerMenu.TreePId);
                        break;
                    case DropTargetType.Center:
                        _MenuView.Current = targerMenu;
                        break;
                    case DropTargetType.None:
                        break;
                    case DropTargetType.Unknown:
                        break;
                    default:
                        break;
                }
                // Each dragged module becomes a new Menu that copies its label, key and platform;
                // a null Current leaves TreePId null, which makes a root menu.
                var addedMenus = new List<Menu>();
                foreach (var item in e.DraggedRows)
                {
                    var module = item as ModuleConfig;
                    var menu = _MenuView.CreateNewItem() as Menu;
                    menu.Label = module.Label;
                    menu.ModuleKey = module.Key;
                    menu.TreePId = (_MenuView.Current as Menu)?.Id;
                    menu.Platform = module.Platform;
                    addedMenus.Add(menu);
                }

                // The dragged rows are replaced with the new menus, so the tree receives Menu rows
                // rather than ModuleConfig objects.
                e.DraggedRows.Clear();
                foreach (var item in addedMenus)
                {
                    e.DraggedRows.Add(item);

                }
            }
        }

        private void menuViewBehavior_DragOver(object sender, DevExpress.Xpf.Grid.DragDrop.TreeListDragOverEventArgs e)
        {
            var dragModule = e.DraggedRows[0] as ModuleConfig;
            var targetMenu = e.TargetNode?.Content as Menu;

            var dr = (e.SourceControl as GridControl);
            var behaviors = DevExpress.Mvvm.UI.Interactivity.Interaction.GetBehaviors(dr);
            var _ModuleViewBehavior1 = behaviors.FirstOrDefault(f => f is GridDragDropManager) as GridDragDropManager;
            if (dragModule != null)
            {
                // A module already linked by a menu with the same key and platform cannot be added
                // twice.
                if ((this._MenuView.Data as EntityList<Menu>).Any(f => f.ModuleKey == dragModule.Key && f.Platform == dragModule.Platform))
                {
                    e.AllowDrop = false;
                    this.SetTips("不能重复添加模块");
                }
                else if (e.DropTargetType == DropTargetType.Center && targetMenu.ModuleKey.IsNotEmpty())
                {
                    // A menu bound to a module is refused as a parent, so a drop onto its center
                    // is not allowed.
                    e.AllowDrop = false;
                    this.SetTips("模块不能存在下级菜单");
                }

                else
                {
                    e.AllowDrop = true;
                }
            }
            // A refused drop is marked handled, and an allowed one clears any earlier tip; drags
            // that are not module drags keep whatever AllowDrop the event arrived with.
            e.Handled = !e.AllowDrop;
            if (e.AllowDrop)
            {
                this.SetTips("");
            }
        }

        private void SetTips(string tips)
        {
            if (_ModuleViewBehavior == null)
            {
                // The module grid is found as the "ModulerBlock" relation of the main view, and
                // its drag manager displays the tip.
                var behaviors = DevExpress.Mvvm.UI.Interactivity.Interaction.GetBehaviors((this.MainView.Relations.Find("ModulerBlock") as ListLogicalView).Control);
                _ModuleViewBehavior = behaviors.FirstOrDefault(f => f is GridDragDropManager) as GridDragDropManager;
            }
            _ModuleViewBehavior.SetTips(tips);
        }

    }
}
