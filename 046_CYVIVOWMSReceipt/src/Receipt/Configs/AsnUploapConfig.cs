/*
 * Module configuration holding one AsnUploapType that selects the ASN task upload mode, with
 * MultiTasking as the default. The config class returns a fixed default value object. The value
 * class sets the same mode in its constructor, so a newly built value matches the default.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Receipt.Receipt.Configs;
using System;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt.Receipt.Configs
{
    /// <summary>
    /// Asn上传配置
    /// </summary>
    [DisplayName("ASN上传配置")]
    [Description("ASN上传配置")]
    public class AsnUploapConfig : ModuleConfig<AsnUploapConfigConfigValue>
    {

        /// <summary>
        /// 默认值
        /// </summary>
        public override AsnUploapConfigConfigValue DefaultValue
        {
            // The same instance is returned on each read from this config object. Changing its
            // AsnUploap alters the default for later readers.
            get { return defaultValue; }
        }

        /// <summary>
        /// 设置配置默认值
        /// </summary>
        private readonly AsnUploapConfigConfigValue defaultValue = new AsnUploapConfigConfigValue()
        {
            AsnUploap = AsnUploapType.MultiTasking
        };

    }

    /// <summary>
    /// Asn上传值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("ASN上传配置")]
    public class AsnUploapConfigConfigValue : ConfigValue
    {

        /// <summary>
        /// 构造函数
        /// </summary>
        public AsnUploapConfigConfigValue()
        {
            // Starts every new value at MultiTasking, matching defaultValue, so it has a mode even
            // if nothing is assigned.
            AsnUploap = AsnUploapType.MultiTasking;
        }

        /// <summary>
        /// ASN任务上传模式
        /// </summary>
        [Label("ASN任务上传模式")]
        public static readonly Property<AsnUploapType> AsnUploapProperty = P<AsnUploapConfigConfigValue>.Register(e => e.AsnUploap);
        /// <summary>
        /// ASN任务上传模式
        /// </summary>
        public AsnUploapType AsnUploap
        {
            // Stored as a managed property so the enum value goes through the same
            // GetProperty/SetProperty path as other config fields.
            get { return GetProperty(AsnUploapProperty); }
            set { this.SetProperty(AsnUploapProperty, value); }
        }

        /// <summary>
        /// 输出配置描述时会调用的方法
        /// </summary>
        /// <returns>配置描述字符串</returns>
        public override string Display()
        {
            // Returns null, so this configuration produces no description text.
            return null;
        }

    }
}
