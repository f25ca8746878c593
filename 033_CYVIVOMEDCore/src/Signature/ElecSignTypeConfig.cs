/*
 * Lets the electronic signature mode be set as a global configuration. The enum lists the modes,
 * and ElecSignTypeConfigValue holds the chosen mode as a managed property. ElecSignTypeConfig
 * supplies one instance of that value as the default.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.Signature
{
    /// <summary>
    /// 电子签名方式
    /// </summary>
    public enum ElecSignTypeValue
    {
        /// <summary>
        /// 以当前登录身份签名
        /// </summary>
        [Label("登录签名")]
        Login = 0,

        /// <summary>
        /// 输入签名人账号密码签名
        /// </summary>
        [Label("密码签名")]
        Password = 1,
    }

    /// <summary>
    /// 电子签名方式配置项
    /// </summary>
    [DisplayName("电子签名方式配置项")]
    [Description("电子签名方式配置项")]
    public class ElecSignTypeConfig : GlobalConfig<ElecSignTypeConfigValue>
    {
        /// <summary>
        /// The default is built once per config instance and that same object is returned on every
        /// read, so a change made to it is seen by later reads.
        /// </summary>
        private readonly ElecSignTypeConfigValue defaultValue = new ElecSignTypeConfigValue();

        public override ElecSignTypeConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }
    }

    /// <summary>
    /// 电子签名方式配置值
    /// </summary>
    [Label("电子签名方式配置项")]
    [RootEntity]
    [Serializable]
    public class ElecSignTypeConfigValue : ConfigValue
    {
        [Label("电子签名方式")]
        public static readonly Property<ElecSignTypeValue> ElecSignTypeValueProperty = P<ElecSignTypeConfigValue>.Register(e => e.ElecSignTypeValue);

        /// <summary>
        /// Because the constructor sets the mode explicitly, a new value reads Password (1) rather
        /// than the enum's zero value, Login.
        /// </summary>
        public ElecSignTypeConfigValue()
        {
            // 默认输入账号密码签名
            this.ElecSignTypeValue = ElecSignTypeValue.Password;
        }

        public ElecSignTypeValue ElecSignTypeValue
        {
            get { return GetProperty(ElecSignTypeValueProperty); }
            set { SetProperty(ElecSignTypeValueProperty, value); }
        }

        /// <summary>
        /// Display returns the Label text of the selected mode, so the Password mode shows its
        /// password-sign label.
        /// </summary>
        public override string Display()
        {
            return ElecSignTypeValue.ToLabel();
        }
    }
}
