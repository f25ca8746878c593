/*
 * Configures how PermissionAllow rows display. In the "PermissionAllow" view group they get a role
 * lookup command plus role code and name columns. The plain list view shows the same two columns
 * without the command.
 */
using DevExpress.Mvvm.UI.Interactivity;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Utilities;
using CYVIVO.Wpf.Command;
using CYVIVO.Rbac.Roles;
using CYVIVO.Wpf.Rbac.Roles.Commands;
using CYVIVO.MetaModel.View;
using DevExpress.Xpf.Grid;
using CYVIVO.Services;

namespace CYVIVO.Wpf.Rbac.Roles
{
    internal class PermissionAllowViewConfig : WPFViewConfig<PermissionAllow>
    {
        protected override void ConfigView()
        {
            View.DeclareExtendViewGroup("PermissionAllow");
            // Only the child list attached under this group name, as the operation-module list
            // does, gains LookupRoleToPermissionCommand. Other views skip this branch.
            if (ViewGroup == "PermissionAllow")
            {
                ConfigChildrenRole();
            }
            base.ConfigView();
        }

        private void ConfigChildrenRole()
        {
            View.UseCommands(typeof(LookupRoleToPermissionCommand));
            View.Property(p => p.Role.Code).HasLabel("编码").ShowInList();
            View.Property(p => p.Role.Name).HasLabel("名称").ShowInList();
        }

        protected override void ConfigListView()
        {
            // The columns read through the Role reference, so they show the code and name of the
            // role each permission row grants.
            View.Property(p => p.Role.Code).HasLabel("编码").ShowInList();
            View.Property(p => p.Role.Name).HasLabel("名称").ShowInList();
        }
    }
}
