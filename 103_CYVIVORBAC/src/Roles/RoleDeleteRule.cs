/*
 * Blocks deleting a built-in role. The rule is scoped to delete only, and when the role's
 * IsInternal flag is set it records a localized broken description, which fails the check.
 */
using System.ComponentModel;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.Rbac.Roles
{
    [DisplayName("系统内置管理员角色不能删除")]
    internal class RoleDeleteRule : EntityRule<Role>
    {
        public RoleDeleteRule() : base()
        {
            this.Scope = EntityStatusScopes.Delete;
        }

        protected override void Validate(CYVIVO.Domain.IEntity entity, RuleArgs e)
        {
            var role = entity as Role;
            if (role.IsInternal)
            {
                e.BrokenDescription = "系统内置管理员角色不能删除".L10N();
            }
        }
    }
}
