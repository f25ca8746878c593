/*
 * Holds the module setting that turns LDAP verification on or off, registered as a config for
 * User. The default value enables it. The value entity stores IsEnable and gives a localized
 * display text for it.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Rbac.Users;
using System;
using System.ComponentModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;

namespace CYVIVO.Rbac.Security.Authenticates.Configs
{
    /// <summary>
    /// LDAP服务配置
    /// </summary>
    [DisplayName("LDAP服务配置")]
    [Description("LDAP服务配置，请先在配置文件配置ldap.address / ldap.adUser / ldap.adPwd ")]
    [ConfigForEntity(typeof(User))]
    public class ActiveDirectoryServiceConfig : ModuleConfig<ActiveDirectoryServiceConfigValue>
    {
        public override ActiveDirectoryServiceConfigValue DefaultValue
        {
            // The initializer runs once, so every read of DefaultValue returns the same instance.
            get;
        } = new ActiveDirectoryServiceConfigValue
        {
            IsEnable = true
        };
    }

    [Serializable]
    [RootEntity]
    [Label("LDAP服务配置值")]
    public class ActiveDirectoryServiceConfigValue:ConfigValue
    {
        /// <summary>
        /// 是否启用
        /// </summary>
        [Label("是否启用LDAP验证")]
        public static readonly Domain.Property<bool> IsEnableProperty
                        = P<ActiveDirectoryServiceConfigValue>.Register(e => e.IsEnable);

        public bool IsEnable
        {
            get { return GetProperty(IsEnableProperty); }
            set { SetProperty(IsEnableProperty, value); }
        }

        public override string Display()
        {
            // Formats IsEnable into the localized display text.
            return "是否启用LDAP验证：{0}".L10nFormat(this.IsEnable);
        }
    }
}
