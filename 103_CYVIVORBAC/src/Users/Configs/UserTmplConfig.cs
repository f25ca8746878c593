/*
 * Declares the print-template configuration for user QR codes. Its default value has no template
 * set and inherits all of its fields from ModulePrintTemplateConfigValue.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.Common.Prints.Configs;
using CYVIVO.MetaModel;

namespace CYVIVO.Rbac.Users.Configs
{
    [Serializable]
    [DisplayName("用户二维码打印模板配置")]
    [Description("用户二维码打印模板配置")]
    [RootEntity]
    public class UserTmplConfig : ModuleConfig<UserTmplConfigValue>
    {
        public override UserTmplConfigValue DefaultValue
        {
            get { return defaultValue; }
        }

        /// <summary>
        /// Created once per config instance, and the getter returns this same object on every call,
        /// so changes made to the returned value also change the default.
        /// </summary>
        UserTmplConfigValue defaultValue = new UserTmplConfigValue
        {
            Template = null
        };
    }

    [Serializable]
    [RootEntity]
    public class UserTmplConfigValue : ModulePrintTemplateConfigValue
    {

    }
}
