/*
 * Registers the role-id properties of both the group-role link and the user-role link as the
 * references this no-referenced rule checks for a role.
 */
using System.ComponentModel;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Rbac.Roles
{
    [DisplayName("角色被引用不能删除")]
    internal class RoleReferenceRule : NoReferencedRule<Role>
    {
        public RoleReferenceRule()
        {
            Properties.Add(UserGroupInRole.RoleIdProperty);
            Properties.Add(UserInRole.RoleIdProperty);
        }
    }
}
