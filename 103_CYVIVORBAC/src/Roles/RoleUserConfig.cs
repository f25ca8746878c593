/*
 * Configures the link between a user and a role. It maps all properties to its own table, indexes
 * role id and user id together, and disables phantoms. A duplicate rule on that pair builds its
 * message from the user and role codes.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;


namespace CYVIVO.Rbac.Roles
{
    /// <summary>
    /// UserInRole 元数据
    /// </summary>
    internal class RoleUserConfig : EntityConfig<UserInRole>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            //用户只能在指定角色中出现一次
            rules.AddRule(new NotDuplicateRule
            {
                Properties = { UserInRole.RoleIdProperty, UserInRole.UserIdProperty },
                MessageBuilder = e => { var entity = e as UserInRole; return "用户[{0},已存在角色[{1}]]".FormatArgs(entity.User.Code, entity.Role.Code); }
            });
        }

        protected override void ConfigMeta()
        {
            Meta.MapTable("SYS_USER_IN_ROLE").MapAllProperties();
            Meta.IndexGroupOnProperties(UserInRole.RoleIdProperty, UserInRole.UserIdProperty);
            Meta.DisablePhantoms();
        }
    }
}
