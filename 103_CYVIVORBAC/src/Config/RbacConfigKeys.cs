/*
 * Holds the configuration key names for the Rbac module as string constants: one ticket-expiry
 * key, three LDAP keys and seven keys for the password-retrieval mail settings.
 */
using CYVIVO.Configuration;
using System.ComponentModel;

namespace CYVIVO.Rbac.Config
{
    [ConfigKey]
    public class RbacConfigKeys
    {
        #region CYVIVO.Rbac其他
        /// <summary>
        /// The key text keeps the spelling LongTiketExpired, and lookups must use that exact
        /// string.
        /// </summary>
        public const string LongTiketExpired = "LongTiketExpired"; 
        #endregion 


        /// <summary>
        /// The three LDAP keys have no Description, unlike the mail keys below, where each setting
        /// has a description label.
        /// </summary>
        public const string LdapAddress = "ldap.address";
        public const string LdapAdUser = "ldap.adUser";
        public const string LdapAdPwd = "ldap.adPwd";

        [Description("接收密码邮箱地址")]
        public const string RetrievePwdEmailHost = "RetrievePwd.Email.Host";
        [Description("接收密码邮箱端口")]
        public const string RetrievePwdEmailPort = "RetrievePwd.Email.Port";
        [Description("接收密码邮件用户名")]
        public const string RetrievePwdEmailUserName = "RetrievePwd.Email.UserName";
        [Description("接收密码邮件密码")]
        public const string RetrievePwdEmailPassword = "RetrievePwd.Email.Password";
        [Description("接收密码邮件发送者显示名")]
        public const string RetrievePwdEmailSendFromDisplayName = "RetrievePwd.Email.SendFromDisplayName";
        [Description("接收密码邮件发送者")]
        public const string RetrievePwdEmailSendFrom = "RetrievePwd.Email.SendFrom";
        [Description("接收密码邮件允许SSL")]
        public const string RetrievePwdEmailEnableSSL = "RetrievePwd.Email.EnableSSL";

    }
}
