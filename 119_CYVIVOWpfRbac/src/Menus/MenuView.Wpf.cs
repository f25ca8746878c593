/*
 * A UI template for managing Menu entities. DefineBlocks takes the main block, lays it out with
 * MenuDockLayout and adds a surrounding list block of ModuleConfig items. Once the UI is
 * generated, OnUIGenerated fills the main view with all menus and sets the side list up with a
 * search panel and an async load of module configs.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Common.Platform;
using CYVIVO.Domain;
using CYVIVO.Mda.Metadatas.Modules;
using CYVIVO.MetaModel.View;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Menus;
using CYVIVO.Wpf;
using CYVIVO.View.Workbench;
using CYVIVO.View;
using CYVIVO.Services;
using CYVIVO.Wpf.Editors;
using DevExpress.Xpf.Grid;
using System.Windows.Controls;
using CYVIVO.ManagedProperty;
using System.ComponentModel;
using CYVIVO.Mda;
using CYVIVO.Wpf.Rbac.Menus.Behavior;
using Menu = CYVIVO.Rbac.Menus.Menu;

namespace CYVIVO.Wpf.Rbac.Menus
{
    [Label("菜单管理模板")]
    [DevExpress.Mvvm.UI.Interactivity.TargetType(typeof(Menu))]
    [Description(@"专用于菜单管理界面模板")]
    public class MenuTemplate : UITemplate
    {
        public MenuTemplate()
        {
            ViewGroup = "ListView";
        }

        protected override AggtBlocks DefineBlocks()
        {
            // The template refuses any entity type that is not Menu or derived from it, by
            // throwing NotSupportedException.
            if (!(typeof(Menu).IsAssignableFrom(EntityType)))
                throw new NotSupportedException("只能应用在{0}实体上".FormatArgs(typeof(Menu).GetQualifiedName()));

            AggtBlocks contentBlock = (AggtBlocks)DefineMainBlock();
            Block blockModule = DefineModuleMetaBlock();
            contentBlock.Layout = new LayoutMeta(typeof(Controls.MenuDockLayout));
            contentBlock.Surrounders.Add(blockModule);
            return contentBlock;

        }

        protected virtual Block DefineModuleMetaBlock()
        {
            return new ModulerBlock(typeof(ModuleConfig), ViewGroup);
        }


        protected override void OnUIGenerated(ControlResult ui)
        {
            base.OnUIGenerated(ui);
            // Loads every menu eagerly together with its view properties and makes that collection
            // the main view's data.
            var model = RF.GetAll<Menu>(null, new EagerLoadOptions().LoadWithViewProperty());
            ui.MainView.Data = model;
            // The code treats the first relation as the module list and casts its control to a
            // DevExpress GridControl. The search panel stays visible, with no close button.
            var listView = (ui.MainView.Relations[0].View as ListLogicalView);
            ((GridControl)listView.Control).View.ShowSearchPanel(true);
            ((GridControl)listView.Control).View.ShowSearchPanelCloseButton = false;
            // Module configs are fetched asynchronously through the list view's data loader.
            listView.DataLoader.LoadDataAsync(() =>
                RF.GetAll<ModuleConfig>(null, null)
            );
        }

    }

    /// <summary>
    /// The surrounder block that shows ModuleConfig as a list. SURROUNDER_TYPE names the surrounder
    /// kind passed to the base block.
    /// </summary>
    class ModulerBlock : SurrounderBlock
    {
        public const string SURROUNDER_TYPE = @"ModulerBlock";
        public ModulerBlock(Type entityType, string viewGroup) : base(entityType, viewGroup, SURROUNDER_TYPE)
        {
            BlockType = BlockType.List;
        }
    }

}
