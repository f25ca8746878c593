/*
 * Sets up the views for Menu and adds a computed read-only PlatformIcon property to it. The
 * details view edits label, module key, target and icon. The list view is read-only in the grid
 * and offers add, edit, delete, save, tree and menu-specific commands. It also adds drag-and-drop
 * behaviors for menus and modules, and shows the platform as an icon next to fixed-width module
 * key and target columns.
 */
using CYVIVO.Mda;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Rbac.Menus;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Rbac.Menus.Commands;
using Resources.IconPacks;
using CYVIVO.Common.Platform;
using CYVIVO.Wpf.Rbac.Menus.Behavior;
using CYVIVO.Wpf.Editors;
using WPFCommandNames = CYVIVO.WPFCommandNames;

namespace CYVIVO.Wpf.Rbac.Menus
{
    [CompiledPropertyDeclarer]
    class MenuViewConfig : WPFViewConfig<Menu>
    {
        #region PlatformIcon
        [Label("平台图标")]
        public static readonly Property<string> PlatformIconProperty = P<Menu>.RegisterExtensionReadOnly("PlatformIcon",
            typeof(MenuViewConfig), GetPlatformIcon, Menu.PlatformProperty);

        /// <summary>
        /// Returns the platform's text: "Windows" for Windows and the enum name otherwise. The
        /// result feeds the icon editor as an icon name.
        /// </summary>
        public static string GetPlatformIcon(Menu me)
        {
            if (me.Platform == CYVIVO.Common.Platform.Platform.Windows)
            {
                return "Windows";
            }
            else
            {
                return me.Platform.ToString();
            }
        }
        #endregion

        protected override void ConfigView()
        {
            // Label is registered as the delegate property before the base configuration runs.
            View.HasDelegate(Menu.LabelProperty);
            base.ConfigView();
        }


        protected override void ConfigDetailsView()
        {
            View.Property(f => f.Label);
            View.Property(f => f.ModuleKey);
            View.Property(f => f.Target);
            // In details the icon uses the "Platform_Icon" editor; the list view uses the icon
            // editor instead.
            View.Property(p => p.Icon).UseEditor("Platform_Icon");
        }

        protected override void ConfigListView()
        {
            // Editing is disabled in the grid, so changes go through the commands such as ListEdit
            // or SaveMenuCommand.
            View.DisableEditing();
            View.UseCommands(WPFCommandNames.ListAdd,
                WPFCommandNames.ListEdit,
                WPFCommandNames.ListDelete,

                typeof(SaveMenuCommand),
                WPFCommandNames.TreeInsert,
                WPFCommandNames.TreeExpandAll,
                WPFCommandNames.TreeCollapseAll,
                typeof(AddChildMenuCommand),
                typeof(AutoStartupCommand),
                typeof(UpdateModuleConfigCommand),
                typeof(UpdateSelectedModuleConfigCommand),
                typeof(InitMenuCommand)
                );


            View.UseDefaultBehaviors();
            // DropModuleBehavior is added here; the module list in ModuleConfigViewConfig adds
            // DragModuleBehavior.
            View.AddBehavior(typeof(DragDropMenuBehavior));
            View.AddBehavior(typeof(DropModuleBehavior));
            View.Property(f => f.Label);
            View.Property(f => f.ModuleKey).ShowInList(width: 280);

            // The icon editor's sources are the Cellphone, Laptop and GooglePlay icon kinds. The
            // column is read-only because its value is computed from Platform.
            View.Property(PlatformIconProperty).UseIconEditor(c=> { c.Sources.Add(PackIconKind.Cellphone);
                c.Sources.Add(PackIconKind.Laptop);
                c.Sources.Add(PackIconKind.GooglePlay);
            }).Readonly();
            View.Property(f => f.Target).ShowInList(width: 80);

            View.Property(p => p.Icon).UseIconEditor();
        }
    }
}
