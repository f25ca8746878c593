/*
 * Sets up the link between a user group and a role. It maps every property to its own table,
 * indexes the group id and role id together, and disables phantoms. On add or update, it refuses a
 * second link for the same group and role.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.Rbac.Roles
{
    internal class GroupRoleConfig : EntityConfig<UserGroupInRole>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            rules.Add(new NotDuplicateRule()
            {
                Properties = { UserGroupInRole.UserGroupIdProperty, UserGroupInRole.RoleIdProperty },
                MessageBuilder = e => "同一个用户组已经存在相同的角色".L10N()
            }, new RuleMeta { Scope = EntityStatusScopes.Add | EntityStatusScopes.Update });

            base.AddValidations(rules);
        }

        protected override void ConfigMeta()
        {
            Meta.MapTable("SYS_USER_GROUP_IN_ROLE").MapAllProperties();
            Meta.IndexGroupOnProperties(UserGroupInRole.UserGroupIdProperty, UserGroupInRole.RoleIdProperty);
            Meta.DisablePhantoms();
        }
    }
}
