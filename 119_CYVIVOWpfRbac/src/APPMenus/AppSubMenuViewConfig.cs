/*
 * Makes the sub-menu list read-only. It removes all commands, locks Code, Name and Operations, and
 * attaches AppSubMenuBehavior so the tree opens fully expanded.
 */
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.APPMenus;

namespace CYVIVO.Wpf.Rbac.APPMenus
{
    class AppSubMenuViewConfig : WPFViewConfig<AppSubMenu>
    {
        protected override void ConfigView()
        {
            this.View.RemoveCommands<AppSubMenu>();
        }

        protected override void ConfigListView()
        {
            this.View.Property(p => p.Code).Readonly();
            this.View.Property(p => p.Name).Readonly();
            this.View.Property(p => p.Operations).Readonly();
            this.View.AddBehavior<AppSubMenu>(typeof(AppSubMenuBehavior));
        }
    }
}
