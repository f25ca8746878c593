using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Security.Authentications;

namespace CYVIVO.ZENNOTIA.BaseData.BasicAuth
{
    /// <summary>
    /// Controller: BasicAuthController
    /// </summary>
    public class BasicAuthController : DomainController
    {
        /// <summary>
        /// 验证客制权限
        /// </summary>
        /// <param name="userCode"></param>
        /// <param name="password"></param>
        public virtual Security.LoginUser ValidBasicAuth(string userCode, string password, Enums.BasicAuthTypeEnum type)
        {
            // Credentials are checked by the shared authentication manager. The state of the
            // returned user and the user's authorization record of the type are checked here.
            var loginUser = AuthenticateManager.Current.Authenticate(userCode, password);

            if (loginUser.State != CYVIVO.Domain.State.Valid)
            {
                // A user who authenticates but is not in the Valid state gets a localized
                // validation error rather than a result.
                throw new ValidationException("账号状态不可用，请检查。".L10N());
            }

            if (this.Query<BasicAuth>().Where(p => p.UserCode == userCode && p.BasicAuthType == type).FirstOrDefault() == null)
            {
                throw new ValidationException("账号没有该客制权限，请检查。".L10N());
            }
           
            return loginUser;
        }
    }
}
