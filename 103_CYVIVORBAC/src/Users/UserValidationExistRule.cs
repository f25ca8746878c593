/*
 * An entity rule on User meant for external-account integration checks. It applies only to
 * entities in the Added state. Its Validate body is empty, so it reports nothing.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Rbac.Users
{
    /// <summary>
    /// 用户账号集成合法性验证规则
    /// </summary>
    [DisplayName("用户账号集成合法性验证规则")]
    [Description("用户账号集成合法性验证规则,用于添加外部系统账号集成的验证")]
    public class UserValidationExistRule : EntityRule<User>
    {
        public UserValidationExistRule()
        {
            // Scope Added limits the rule to new users, so edits and deletes of existing users are
            // not checked.
            this.Scope = EntityStatusScopes.Added;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
        }
    }
}
