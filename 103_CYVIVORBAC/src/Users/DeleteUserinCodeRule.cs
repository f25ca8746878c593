/*
 * Blocks changes to a user's Code on save: for a modified user it reloads the stored record by Id
 * and breaks the rule when the stored code differs from the current one.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Common.Users;
using CYVIVO.Domain;
using System.ComponentModel;

namespace CYVIVO.Rbac.Users
{
    [DisplayName("用户账号无法修改")]
    [Description("用户账号无法修改")]
    class DeleteUserinCodeRule : PropertyRule<User>
    {
        public DeleteUserinCodeRule()
        {
            Scope = EntityStatusScopes.Modified;
            ConnectToDataSource = true;
        }

        protected override IManagedProperty Property => Common.Users.User.CodeProperty;

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            User u = entity as User;
            // Reads the saved row so the check compares against the database value; if no row
            // matches the Id, old is null and the rule passes.
            var old = u.GetRepository().GetById(u.Id);
            if (old != null && old.CastTo<User>().Code != u.Code)
                e.BrokenDescription = "用户账号无法修改！".L10nFormat(u.Code);
        }
    }
}
