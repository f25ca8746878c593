/*
 * Holds the setting that decides whether a signature on finished-product inspection bills must be
 * checked against a password. A module config supplies the default. The value keeps one flag in a
 * registered managed property. The config returns one shared default with checking turned on.
 */
using System;
using System.ComponentModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;

namespace CYVIVO.PQC.Configs
{
    /// <summary>
    /// 是否校验密码配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("签名是否校验密码")]
    public class FinInspNeedSignConfigValue : ConfigValue
    {
        /// <summary>
        /// 是否校验密码配置值
        /// </summary>
        public FinInspNeedSignConfigValue()
        {
            // Password checking is on for every newly built value until it is set otherwise.
            NeedSign = true;
        }

        /// <summary>
        /// 是否校验密码
        /// </summary>
        [Label("签名是否校验密码")]
        public static readonly Property<bool> NeedSignProperty =
            P<FinInspNeedSignConfigValue>.Register(e => e.NeedSign);

        /// <summary>
        /// 是否校验密码
        /// </summary>
        public bool NeedSign
        {
            get { return GetProperty(NeedSignProperty); }
            set { SetProperty(NeedSignProperty, value); }
        }

        /// <summary>
        /// 在单据新增/编辑页面显示的内容
        /// </summary>
        /// <returns></returns>
        public override string Display()
        {
            // The summary shows 是 when checking is on and 否 when it is off, under the generic
            // enabled label.
            if (NeedSign)
                return "是否启用:是";
            else
                return "是否启用:否";
        }
    }

    /// <summary>
    /// 配置签名是否校验密码
    /// </summary>
    [DisplayName("配置签名是否校验密码")]
    [Description("启用时校验签名密码")]
    public class FinInspNeedSignConfig : ModuleConfig<FinInspNeedSignConfigValue>
    {
        /// <summary>
        /// The default is built with checking on, matching the constructor.
        /// </summary>
        private readonly FinInspNeedSignConfigValue defaultValue = new FinInspNeedSignConfigValue { NeedSign = true };

        public override FinInspNeedSignConfigValue DefaultValue => defaultValue;
    }
}
