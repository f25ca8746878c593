/*
 * Lists the UserGroupId properties of UserInUserGroup and UserGroupInRole as the references
 * NoReferencedRule checks before a user group may be deleted.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.Rbac.Roles;
using System.ComponentModel;

namespace CYVIVO.Rbac.Users
{
    [DisplayName("用户组被引用无法删除")]
    class UserGroupReferenceRule : NoReferencedRule<UserGroup>
    {
        public UserGroupReferenceRule()
        {
            this.Properties.Add(UserInUserGroup.UserGroupIdProperty);
            this.Properties.Add(UserGroupInRole.UserGroupIdProperty);
        }
    }
}
