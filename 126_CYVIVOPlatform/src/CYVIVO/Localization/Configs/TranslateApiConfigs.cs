/*
 * Declares two global configuration entries that hold credentials for translation services: one
 * for Baidu (app id and secret) and one for YouDao (API key and keyfrom). Each GlobalConfig
 * subclass keeps one empty value object as its default. The value classes register their fields as
 * managed properties, so they carry labels and are read and written like other entity properties.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Localization.Configs
{
    /// <summary>
    /// 百度翻译接口的账号配置项
    /// </summary>
    [DisplayName("百度翻译接口配置项")]
    [Description("百度翻译接口的 APP ID 与密钥")]
    public class BaiduApiIdConfig : GlobalConfig<BaiduApiIdConfigValue>
    {
        /// <summary>
        /// Created once per config instance, so DefaultValue returns the same object on every read.
        /// </summary>
        private readonly BaiduApiIdConfigValue defaultValue = new BaiduApiIdConfigValue();

        public override BaiduApiIdConfigValue DefaultValue => this.defaultValue;
    }

    /// <summary>
    /// 百度翻译接口的账号
    /// </summary>
    [Label("百度翻译接口配置项")]
    [RootEntity]
    [Serializable]
    public class BaiduApiIdConfigValue : ConfigValue
    {
        /// <summary>
        /// GetProperty and SetProperty read and write the value held for ApiIdProperty, not a
        /// backing field.
        /// </summary>
        [Label("APP ID")]
        public static readonly Property<string> ApiIdProperty = P<BaiduApiIdConfigValue>.Register(e => e.ApiId);
        public string ApiId
        {
            get { return GetProperty(ApiIdProperty); }
            set { SetProperty(ApiIdProperty, value); }
        }

        [Label("密钥")]
        public static readonly Property<string> PasswordProperty = P<BaiduApiIdConfigValue>.Register(e => e.Password);
        public string Password
        {
            get { return GetProperty(PasswordProperty); }
            set { SetProperty(PasswordProperty, value); }
        }
    }

    /// <summary>
    /// 有道翻译接口的账号配置项
    /// </summary>
    [DisplayName("有道翻译接口配置项")]
    [Description("有道翻译接口的 API Key 与 keyfrom")]
    public class YouDaoApiKeyConfig : GlobalConfig<YouDaoApiKeyConfigValue>
    {
        private readonly YouDaoApiKeyConfigValue defaultValue = new YouDaoApiKeyConfigValue();

        public override YouDaoApiKeyConfigValue DefaultValue => this.defaultValue;
    }

    /// <summary>
    /// 有道翻译接口的账号
    /// </summary>
    [Label("有道翻译接口配置项")]
    [RootEntity]
    [Serializable]
    public class YouDaoApiKeyConfigValue : ConfigValue
    {
        [Label("API Key")]
        public static readonly Property<string> ApiKeyProperty = P<YouDaoApiKeyConfigValue>.Register(e => e.ApiKey);
        public string ApiKey
        {
            get { return GetProperty(ApiKeyProperty); }
            set { SetProperty(ApiKeyProperty, value); }
        }

        /// <summary>
        /// Registered the same way as ApiKey; its label keeps the service's own parameter name.
        /// </summary>
        [Label("keyfrom")]
        public static readonly Property<string> KeyfromProperty = P<YouDaoApiKeyConfigValue>.Register(e => e.Keyfrom);
        public string Keyfrom
        {
            get { return GetProperty(KeyfromProperty); }
            set { SetProperty(KeyfromProperty, value); }
        }
    }
}
