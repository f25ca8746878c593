/*
 * Refuses to delete a user who has logged in, by finding the user's UserSecurity row and breaking
 * the rule when its LoginCount is above zero.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.Rbac.Users
{
    [DisplayName("用户已登录不允许删除")]
    [Description("已登录过用户不允许删除")]
    class DeleteUserinLoginCountRule : EntityRule<User>
    {
        public DeleteUserinLoginCountRule()
        {
            Scope = EntityStatusScopes.Deleted;
            ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            User u = entity as User;
            var userSecurity = DB.Query<UserSecurity>().Where(p => p.UserId == u.Id).FirstOrDefault();
            // With no security row the null-conditional comparison is false, so the delete is
            // allowed.
            if (userSecurity?.LoginCount > 0)
                e.BrokenDescription = "用户{0}已登录过不允许删除".L10nFormat(u.Code);
        }
    }
}
