/*
 * Configures the WPF view of a link record between a role and a user group. The form-edit view
 * always gets lookup and list-delete commands. The ViewGroup string then picks which side of the
 * link (role or user group) the detail view shows. The list view puts both sides' code, name and
 * description into one grid.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using System.Windows;
using DevExpress.Xpf.Grid;
using CYVIVO.Rbac.Roles;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Rbac.Roles
{
    class UserGroupInRoleViewConfig : WPFViewConfig<UserGroupInRole>
    {
        protected override void ConfigView()
        {          
            View.FormEdit().UseCommands(typeof(LookupCommand))
                            .UseCommands(typeof(ListDeleteCommand));
            
            
            // The two ViewGroup checks are independent, exact string comparisons, so any other
            // value adds no detail fields.
            if (ViewGroup == "UserGroupRole")
            {
                ConfigChildrenRole();
            }
            
            if (ViewGroup == "RoleUserGroup")
            {
                ConfigChildrenUserGroup();
            }
        }
        
        /// <summary>
        /// Role and user-group columns reuse the same three labels, so the grid shows each header
        /// text twice.
        /// </summary>
        protected override void ConfigListView()
        {
            //表格列形式
            View.Property(p => p.Role.Code).HasLabel("编码");
            View.Property(p => p.Role.Name).HasLabel("名称");
            View.Property(p => p.Role.Description).HasLabel("描述");
            View.Property(p => p.UserGroup.Code).HasLabel("编码");
            View.Property(p => p.UserGroup.Name).HasLabel("名称");
            View.Property(p => p.UserGroup.Description).HasLabel("描述");
        }
        
        /// <summary>
        /// Used for "UserGroupRole"; shows only the role's fields, and only in the detail view.
        /// </summary>
        private void ConfigChildrenRole()
        {
            View.DomainName("所属角色");
            
            View.Property(p => p.Role.Code).HasLabel("编码").Show(ShowInWhere.Detail);
            View.Property(p => p.Role.Name).HasLabel("名称").Show(ShowInWhere.Detail);
            View.Property(p => p.Role.Description).HasLabel("描述").Show(ShowInWhere.Detail);
        }
        
        /// <summary>
        /// Mirror of ConfigChildrenRole for "RoleUserGroup": shows only the user group's fields in
        /// the detail view.
        /// </summary>
        private void ConfigChildrenUserGroup()
        {
            View.DomainName("用户组");
            
            View.Property(p => p.UserGroup.Code).HasLabel("编码").Show(ShowInWhere.Detail);
            View.Property(p => p.UserGroup.Name).HasLabel("名称").Show(ShowInWhere.Detail);
            View.Property(p => p.UserGroup.Description).HasLabel("描述").Show(ShowInWhere.Detail);
        }
    }
}
