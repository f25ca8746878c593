/*
 * Configures the UserInUserGroup link, which appears as a child list under a group ("UserGroup")
 * and under a user ("GroupUser"). ConfigView sets form editing with lookup and delete commands. It
 * then adds ChildrenList-only columns for the current ViewGroup: member users for "UserGroup" and
 * groups for "GroupUser". ConfigListView lists both sides' columns for the default view.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.Users;
using CYVIVO.Wpf.Editors;
using CYVIVO.ManagedProperty;
using CYVIVO.Rbac.Roles;
using CYVIVO.Services;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.Rbac.InvOrgs;
using CYVIVO.Rbac.InvOrgs;
using CYVIVO.Security;

namespace CYVIVO.Wpf.Rbac.Users
{
    class UserInUserGroupViewConfig : CYVIVO.WPFViewConfig<UserInUserGroup>
    {
        protected override void ConfigView()
        {
            this.View.FormEdit()
            .UseCommands(
                typeof(LookupCommand),
                typeof(ListDeleteCommand)
            );

           // The extra view groups are declared first, so each branch below gets its own
           // configuration.
           this.View.DeclareExtendViewGroup("UserGroup");
           this.View.DeclareExtendViewGroup("GroupUser");
            // These are separate checks on distinct values, so at most one branch runs. Any other
            // ViewGroup gets no extra child columns here.
            if (this.ViewGroup == "UserGroup")
            {
                ConfigChildrenUser();
            }
            if (this.ViewGroup == "GroupUser")
            {
                ConfigChildrenUserGroup();
            }
        }
        protected override void ConfigListView()
        {
            // This default list combines group and user columns. The group Name and UserName carry
            // the same label text.
            this.View.Property(p => p.UserGroup.Code).HasLabel("编码");
            this.View.Property(p => p.UserGroup.Name).HasLabel("名称");
            this.View.Property(p => p.UserGroup.Description).HasLabel("描述");

            this.View.Property(p => p.User.Code).HasLabel("账号");
            this.View.Property(p => p.UserName).HasLabel("名称");
            // State is shown through the "Platform_Enum" editor, the same one ConfigChildrenUser
            // uses.
            this.View.Property(p => p.User.State).HasLabel("状态").UseEditor("Platform_Enum");
        }

        private void ConfigChildrenUser()
        {
            // DomainName sets the caption of the member-user child list. Each column is limited to
            // ShowInWhere.ChildrenList.
            this.View.DomainName("组内用户");
            this.View.Property(p => p.User.Code).HasLabel("账号").Show(ShowInWhere.ChildrenList);
            this.View.Property(p => p.UserName).HasLabel("名称").Show(ShowInWhere.ChildrenList);
            this.View.Property(p => p.User.State).HasLabel("状态").UseEditor("Platform_Enum").Show(ShowInWhere.ChildrenList);
        }

        private void ConfigChildrenUserGroup()
        {
            // Under a user, only the group's code, name and description are shown, again limited
            // to the child list.
            this.View.DomainName("用户组");
            this.View.Property(p => p.UserGroup.Code).HasLabel("编码").Show(ShowInWhere.ChildrenList);
            this.View.Property(p => p.UserGroup.Name).HasLabel("名称").Show(ShowInWhere.ChildrenList);
            this.View.Property(p => p.UserGroup.Description).HasLabel("描述").Show(ShowInWhere.ChildrenList);
        }
    }
}
