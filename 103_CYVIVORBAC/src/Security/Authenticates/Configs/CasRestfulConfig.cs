/*
 * Holds the CAS RESTful login settings as a module config for User: an enable flag, the
 * ticket-granting and service-validate endpoint paths, the single sign-on base address and the
 * MesRegisterServiceUrl address. The config supplies one fixed default instance, and the value
 * entity stores each setting as a registered property with a localized display text.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Rbac.Users;
using System;
using System.ComponentModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using System.Xml.Serialization;

namespace CYVIVO.Rbac.Security.Authenticates.Configs
{
    /// <summary>
    /// CAS RESTFUL 服务配置
    /// </summary>
    [DisplayName("CAS RESTFUL服务配置")]
    [Description("CAS RESTFUL服务配置")]
    [ConfigForEntity(typeof(User))]
    public class CasRestfulConfig : ModuleConfig<CasRestfulConfigValue>
    {
        /// <summary>
        /// The ticket and validate defaults are relative paths, while CasAuthencateUrl and
        /// MesRegisterServiceUrl are full addresses. One instance is created per config object and
        /// returned on every read.
        /// </summary>
        readonly CasRestfulConfigValue defaultValue = new CasRestfulConfigValue
        {
            IsEnable = true,
            /*cas用于登录时获取票据的url*/
            TGTticketUrl = "/cas/v1/tickets",
            /*cas获取Service validate的URL */
            ServiceValidateUrl = "/cas/p3/serviceValidate",
            //单点登录认证地址，
            CasAuthencateUrl = "http://cas.server.com:8443/",

            MesRegisterServiceUrl = "http://localhost:8081"
        };

        public override CasRestfulConfigValue DefaultValue
        {
            get
            {
                // Returns the shared field, so a caller that changes the returned value changes it
                // for later reads from this config.
                return defaultValue;
            }
        }
    }

    [Serializable]
    [RootEntity]
    [Label("CAS RESTFUL 服务配置值")]
    public class CasRestfulConfigValue : ConfigValue
    {
        /// <summary>
        /// 是否启用
        /// </summary>
        [Label("是否启用")]
        public static readonly Domain.Property<bool> IsEnableProperty
                        = P<CasRestfulConfigValue>.Register(e => e.IsEnable);

        /// <summary>
        /// cas用于登录时获取票据的URL
        /// </summary>
        [Label("登录票据（TGT）请求 URL")]
        public static readonly Domain.Property<string> TGTticketUrlProperty
                        = P<CasRestfulConfigValue>.Register(e => e.TGTticketUrl);

        /// <summary>
        /// 登录验证服务反馈票据(GET)
        /// </summary>
        [Label("服务票据验证URL")]
        public static readonly Domain.Property<string> ServiceValidateUrlProperty
                        = P<CasRestfulConfigValue>.Register(e => e.ServiceValidateUrl);

        /// <summary>
        /// Mes服务URL
        /// </summary>
        [Label("Mes服务URL")]
        public static readonly Domain.Property<string> MesRegisterServiceUrlProperty
                        = P<CasRestfulConfigValue>.Register(e => e.MesRegisterServiceUrl);

        /// <summary>
        /// 单点登录认证地址
        /// </summary>
        [Label("单点登录认证地址")]
        public static readonly Domain.Property<string> CasAuthencateUrlProperty
                        = P<CasRestfulConfigValue>.Register(e => e.CasAuthencateUrl);

        /// <summary>
        /// True in the default value.
        /// </summary>
        public bool IsEnable
        {
            get { return GetProperty(IsEnableProperty); }
            set { SetProperty(IsEnableProperty, value); }
        }

        /// <summary>
        /// Path used at login to request the ticket-granting ticket; the default is relative.
        /// </summary>
        public string TGTticketUrl
        {
            get
            {
                return GetProperty(TGTticketUrlProperty);
            }
            set
            {
                SetProperty(TGTticketUrlProperty, value);
            }
        }

        /// <summary>
        /// Path used to validate a service ticket; the default is relative.
        /// </summary>
        public string ServiceValidateUrl
        {
            get
            {
                return GetProperty(ServiceValidateUrlProperty);
            }
            set
            {
                SetProperty(ServiceValidateUrlProperty, value);
            }
        }
        /// <summary>
        /// Mes服务URL
        /// </summary>
        public string MesRegisterServiceUrl
        {
            get
            {
                return GetProperty(MesRegisterServiceUrlProperty);
            }
            set
            {
                SetProperty(MesRegisterServiceUrlProperty, value);
            }
        }

        /// <summary>
        /// 单点登录认证地址
        /// </summary>
        public string CasAuthencateUrl
        {
            get
            {
                return GetProperty(CasAuthencateUrlProperty);
            }
            set
            {
                SetProperty(CasAuthencateUrlProperty, value);
            }
        }

        /// <summary>
        /// Shows only IsEnable, TGTticketUrl and ServiceValidateUrl; MesRegisterServiceUrl and
        /// CasAuthencateUrl are not part of the text.
        /// </summary>
        public override string Display()
        {
            return "是否启用CAS RESTFUL验证:{0}；TGT ticket Url:{1}；Service Validate Url:{2}".L10nFormat(this.IsEnable,this.TGTticketUrl,this.ServiceValidateUrl);
        }

    }
}
