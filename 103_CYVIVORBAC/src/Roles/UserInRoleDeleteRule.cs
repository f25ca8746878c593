/*
 * Blocks deleting a user-role link whose IsInternal flag is set. The rule is scoped to delete
 * only; for such links it writes a localized broken description, and it leaves all other links
 * alone.
 */
using System.ComponentModel;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.Rbac.Roles
{
    [DisplayName("系统内置管理员角色与用户关系不能删除")]
    internal class UserInRoleDeleteRule : EntityRule<UserInRole>
    {
        public UserInRoleDeleteRule()
        {
            this.Scope = EntityStatusScopes.Delete;
        }

        protected override void Validate(Domain.IEntity entity, RuleArgs e)
        {
            var role = entity as UserInRole;
            if (role.IsInternal)
            {
                e.BrokenDescription = "系统内置管理员角色与用户关系不能删除".L10N();
            }
        }
    }
}
