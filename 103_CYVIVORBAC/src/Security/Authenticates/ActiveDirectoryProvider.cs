/*
 * Authenticates users against an Active Directory server over LDAP and registers an LdapId
 * extension property on User with static accessors. A password login binds with a service account
 * from configuration and finds the user by common name. It reads the account's userAccountControl
 * flags and rejects unknown or disabled accounts. It then binds again with the user's own
 * credentials and repeats the search, and a failed second lookup is reported as a wrong password.
 * The provider counts as enabled only when the AD service config for User exists and is switched
 * on.
 */
using System;
using System.DirectoryServices;
using System.Text;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.Rbac.Security.Authenticates.Configs;
using CYVIVO.Rbac.Users;
using CYVIVO.Security;
using CYVIVO.Security.Authentications;

namespace CYVIVO.Rbac.Security.Authenticates
{
    [AuthenticationMode("AD", "LDAP:AD+密码", 0, Description = "AD验证,采用密码的方式")]
    [CompiledPropertyDeclarer]
    public class ActiveDirectoryProvider : AuthenticateProvider
    {
        /// <summary>
        /// 扩展属性,LDAPID
        /// </summary>
        public static readonly Property<string> LdapIdProperty = P<User>.RegisterExtension<string>("LdapId", typeof(ActiveDirectoryProvider));

        public static string GetLdapId(User me)
        {
            return me.GetProperty(LdapIdProperty);
        }

        public static void SetLdapId(User me, string value)
        {
            me.SetProperty(LdapIdProperty, value);
        }

        public override bool IsEnable
        {
            get
            {
                // The config is looked up for the User type, and the null check below treats a
                // missing config as disabled.
                var adconfig = ConfigService.GetConfig<ActiveDirectoryServiceConfigValue>(new ActiveDirectoryServiceConfig(), typeof(User));

                return adconfig != null && adconfig.IsEnable;
            }
        }

        /// <summary>
        /// 验证指定用户是否存在,对应的密码是否正确
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <param name="passWord">密码</param>
        public override void Authenticate(string userName, string passWord)
        {
            // The steps must stay in this order: the service-account search reports a missing
            // account, and the flag check reports a disabled one, before the user's own
            // credentials are ever tried.
            DirectoryEntry entry = GetDirectoryObject();
            DirectoryEntry userEntry = GetDirectoryEntry(entry, userName);
            if (userEntry == null)
            {
                throw new AuthenticationException(AuthenticationErrorCode.NotFound, "账号不存在".L10N());
            }

            // Only the first value of userAccountControl is needed, so both entries are closed
            // before the password check.
            int val = Convert.ToInt32(userEntry.Properties["userAccountControl"][0]);
            userEntry.Close();
            entry.Close();
            if (!IsAccountActive(val))
            {
                throw new AuthenticationException(AuthenticationErrorCode.Disable, "账号已禁用".L10N());
            }
            // Any failure of the second lookup ends here as WrongPassWord, whether the bind fails,
            // the password is empty or the search errors.
            DirectoryEntry domain = GetDirectoryEntry(userName, passWord);
            if (domain == null)
            {
                throw new AuthenticationException(AuthenticationErrorCode.WrongPassWord, "密码错误".L10N());
            }
        }

        /// <summary>
        /// AD域服务器连接
        /// </summary>
        /// <returns>当前状态</returns>
        private DirectoryEntry GetDirectoryObject()
        {
            try
            {
                // Secure authentication uses the configured service account. RefreshCache forces
                // the bind now, so a bad address or bad credentials surface here as a
                // ValidationException rather than later during the search.
                var entry = new DirectoryEntry(AppRuntime.Config.Get<string>("ldap.address"), AppRuntime.Config.Get<string>("ldap.adUser"), AppRuntime.Config.Get<string>("ldap.adPwd"), AuthenticationTypes.Secure);
                entry.RefreshCache();
                return entry;
            }
            catch (Exception e)
            {
                throw new ValidationException("AD域登录失败！" + e.Message);
            }
        }

        /// <summary>
        /// 创建AD域登录对象
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        protected virtual DirectoryEntry GetDirectoryObject(string userName, string password)
        {
            var entry = new DirectoryEntry();

            try
            {
                // AuthenticationTypes.None is a simple bind. Constructing a DirectoryEntry does
                // not contact the server, so wrong credentials surface only when the caller's
                // FindOne runs.
                entry = new DirectoryEntry(AppRuntime.Config.Get<string>("ldap.address"), userName, password, AuthenticationTypes.None);
            }
            catch (Exception e)
            {
                throw new ValidationException(e.Message);
            }

            return entry;
        }

        /// <summary>
        /// AD域登录用户存在性检查
        /// </summary>
        /// <param name="domian"></param>
        /// <param name="userName"></param>
        /// <returns>用户对象</returns>
        private DirectoryEntry GetDirectoryEntry(DirectoryEntry domian, string userName)
        {
            DirectoryEntry entry = new DirectoryEntry();
            DirectorySearcher searcher = new DirectorySearcher(domian);
            // Matches user objects whose cn equals the escaped name. For example, "a*b" becomes
            // "a\2ab", so the asterisk cannot act as a wildcard.
            searcher.Filter = "(&(&(objectCategory=person)(objectClass=user))(cn=" + EscapeLdapFilterValue(userName) + "))";
            //查找到的类型,这里我们指定为一个用户.
            searcher.SearchScope = SearchScope.Subtree;
            try
            {
                // When FindOne finds no match, calling GetDirectoryEntry on its result throws;
                // that error, like any server error, is caught and returned as null, which the
                // caller reports as NotFound.
                entry = searcher.FindOne().GetDirectoryEntry();
            }
            catch
            {
                entry = null;
            }

            return entry;
        }

        /// <summary>
        /// AD域登录存在性验证
        /// </summary>
        /// <param name="commonName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        protected virtual DirectoryEntry GetDirectoryEntry(string commonName, string password)
        {
            // Rejecting an empty password up front keeps an empty-password bind from being treated
            // as a successful login.
            if (string.IsNullOrEmpty(password))
            {
                return null;
            }
            DirectorySearcher search = new DirectorySearcher(GetDirectoryObject(commonName, password));
            search.Filter = "(&(&(objectCategory=person)(objectClass=user))(cn=" + EscapeLdapFilterValue(commonName) + "))";
            //查找到的类型,这里我们指定为一个用户.
            search.SearchScope = SearchScope.Subtree;
            try
            {
                // The search runs under the user's own credentials, so a failed bind throws here
                // and becomes null.
                return search.FindOne().GetDirectoryEntry();
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string EscapeLdapFilterValue(string value)
        {
            // Null or empty values are returned unchanged.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            var sb = new StringBuilder(value.Length);
            foreach (char ch in value)
            {
                switch (ch)
                {
                    // Each filter metacharacter becomes a backslash plus two hex digits. Handling
                    // backslash as its own case keeps existing backslashes from being read as
                    // escapes, so "(x)" becomes "\28x\29".
                    case '\\': sb.Append("\\5c"); break;
                    case '*': sb.Append("\\2a"); break;
                    case '(': sb.Append("\\28"); break;
                    case ')': sb.Append("\\29"); break;
                    case '\0': sb.Append("\\00"); break;
                    default: sb.Append(ch); break;
                }
            }
            return sb.ToString();
        }

        private bool IsAccountActive(int userAccountControl)
        {
            int disableFlag = Convert.ToInt32(ADS_USER_FLAG_ENUM.ADS_UF_ACCOUNTDISABLE);
            // Any set ADS_UF_ACCOUNTDISABLE bit means disabled. For example, 514 (512|2) is
            // disabled and 512 is active.
            if ((userAccountControl & disableFlag) > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 验证指定的Ticket是否能用于登录,并返回该Ticket关联的UserKey
        /// </summary>
        /// <param name="ticket">SAM-账户名</param>
        /// <returns>验证后,返回指定用户的帐户名</returns>
        public override string Authenticate(string ticket)
        {
            // Once the ticket is authorized, the returned code is looked up from
            // AppRuntime.Identity.UserId, not from the ticket text itself.
            if (SecurityManager.IsAuthorized(ticket))
            {
                return AppRuntime.Service.Resolve<UserController>().GetCode(AppRuntime.Identity.UserId);
            }
            throw new AuthenticationException(AuthenticationErrorCode.InvalidTicket, "ticket无效");
        }
    }
}
