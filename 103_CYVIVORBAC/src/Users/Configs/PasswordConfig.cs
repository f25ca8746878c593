/*
 * Declares the password module configuration. PasswordConfig exposes a PasswordConfigValue as its
 * default. That value carries a default password string and a flag for automatic passwords.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.Rbac.Users.Configs
{
   [Serializable]
   [DisplayName("密码配置")]
   [Description("密码配置")]
    [RootEntity]
    public class PasswordConfig : ModuleConfig<PasswordConfigValue> 
    {
        /// <summary>
        /// A getter-only auto-property initialised once per PasswordConfig instance, so each
        /// instance owns its own default object, with IsAutoPwd off.
        /// </summary>
        public override PasswordConfigValue DefaultValue { get; } = new PasswordConfigValue { DefaultPassword = "123456", IsAutoPwd = false };
    }

    [Serializable]
    [RootEntity]
    public class PasswordConfigValue : ConfigValue
    {
        /// <summary>
        /// DefaultPassword is marked Required, so an empty value fails validation. IsAutoPwd has no
        /// such constraint.
        /// </summary>
        [Required]
        public static readonly Property<string> DefaultPasswordProperty = P<PasswordConfigValue>.Register(e => e.DefaultPassword);
        public string DefaultPassword
        {
            get { return this.GetProperty(DefaultPasswordProperty); }
            set { this.SetProperty(DefaultPasswordProperty, value); }
        }

        public static readonly Property<bool> IsAutoPwdProperty = P<PasswordConfigValue>.Register(e => e.IsAutoPwd);
        public bool IsAutoPwd
        {
            get { return this.GetProperty(IsAutoPwdProperty); }
            set { this.SetProperty(IsAutoPwdProperty, value); }
        }
    }
}
