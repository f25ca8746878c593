/*
 * Names four user references, from UserInInvOrg, UserInRole, UserInUserGroup and Employee, that
 * NoReferencedRule checks before a user may be deleted.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.Rbac.Users;
using System.ComponentModel;

namespace CYVIVO.Rbac.Users
{
    [DisplayName("用户被引用不能删除")]
    class UserReferenceRule : NoReferencedRule<User>
    {
        public UserReferenceRule()
        {
            this.Properties.Add(CYVIVO.Rbac.InvOrgs.UserInInvOrg.UserIdProperty);
            this.Properties.Add(Roles.UserInRole.UserIdProperty);
            this.Properties.Add(UserInUserGroup.UserIdProperty);
            this.Properties.Add(CYVIVO.Common.Employees.Employee.UserIdProperty);
        }
    }
}
