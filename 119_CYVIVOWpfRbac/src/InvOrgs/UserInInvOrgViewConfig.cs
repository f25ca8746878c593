/*
 * Configures the views of the user-to-organization link entity, with one extra layout for each
 * extended view group. The plain list view shows both sides of the link. "InvOrgUser" adds the
 * organization's details, and "UserInvOrg", used by the organization list's child view, adds the
 * member's account, name and state.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.AutoUI;

using CYVIVO.Rbac.InvOrgs;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Rbac.InvOrgs
{
    [ViewConfig(TargetType=typeof(UserInInvOrg))]
    class UserInInvOrgViewConfig:WPFViewConfig<UserInInvOrg>
    {
        protected override void ConfigView()
        {
            // Link rows are edited in a form, added through a lookup command and removed with list
            // delete.
            View.FormEdit().UseCommands(typeof(LookupCommand)).UseCommands(typeof(ListDeleteCommand));
            View.DeclareExtendViewGroup(new string[] { "InvOrgUser", "UserInvOrg" });

            // Each group only adds detail-area properties with their own domain name; any other
            // group keeps just the shared setup above.
            if (ViewGroup == "InvOrgUser")
            {
                ConfigChildrenInv();
            }
            if (ViewGroup == "UserInvOrg")
            {
                ConfigChildrenUser();
            }
        }

        protected override void ConfigListView()
        {
            View.Property(p => p.User.Code).HasLabel("编码");
            View.Property(p => p.UserName).HasLabel("名称");
            // User state is shown through the Platform_Enum editor, both here and in the member
            // layout.
            View.Property(p => p.User.State).HasLabel("状态").UseEditor("Platform_Enum");
            View.Property(p => p.InvOrg.Code).HasLabel("编码");
            View.Property(p => p.InvOrg.Name).HasLabel("名称");
        }

        private void ConfigChildrenInv()
        {
            View.DomainName("所属库存组织");
            View.Property(p => p.InvOrg.Code).HasLabel("编码").Show(ShowInWhere.Detail);
            View.Property(p => p.InvOrg.Name).HasLabel("名称").Show(ShowInWhere.Detail);
            View.Property(p => p.InvOrg.Remark).HasLabel("备注").Show(ShowInWhere.Detail);
        }

        private void ConfigChildrenUser()
        {
            View.DomainName("组织成员");
            View.Property(p => p.User.Code).HasLabel("账号").Show(ShowInWhere.Detail);
            View.Property(p => p.UserName).HasLabel("名称").Show(ShowInWhere.Detail);
            View.Property(p => p.User.State).HasLabel("状态").UseEditor("Platform_Enum").Show(ShowInWhere.Detail);
        }
    }
}
