/*
 * Default authentication mode, order 0, that checks local accounts by user name and password and
 * accepts tickets that SecurityManager authorizes.
 */
using CYVIVO.Security.Authentications;
using CYVIVO.Services;
using CYVIVO.Rbac.Users;
using CYVIVO.Security;

namespace CYVIVO.Rbac.Security.Authenticates
{
    [AuthenticationMode(Name, "默认", 0, Description = "本地账号密码验证方式")]
    public class NativeProvider : AuthenticateProvider
    {

        public const string Name = "Native";

        #region IAuthenticateProvider 成员

        public override void Authenticate(string userName, string password)
        {
            // Hands the check to UserController; any failure is whatever that controller throws.
            AppRuntime.Service.Resolve<UserController>().Authenticate(userName, password);
        }

        public override string Authenticate(string ticket)
        {
            //验证票据合法性
            if (SecurityManager.IsAuthorized(ticket))
            {
                // Returns the code of the current identity's user, not a user read from the
                // ticket.
                return AppRuntime.Service.Resolve<UserController>().GetCode(AppRuntime.Identity.UserId);
            }
            // A ticket that is not authorized ends in an InvalidTicket authentication error.
            throw new AuthenticationException(AuthenticationErrorCode.InvalidTicket, "ticket无效");
        }

        #endregion
    }
}
