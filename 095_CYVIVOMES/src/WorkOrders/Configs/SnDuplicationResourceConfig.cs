/*
 * Defines a module configuration whose value holds one string of line resource names, stored
 * through a registered managed property. DefaultValue always returns the same empty value object,
 * created once in a readonly field. Display shows the stored string.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Context;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.MES.WorkOrders.Configs
{
    /// <summary>
    /// 序列号可重复产线资源配置
    /// </summary>
    [Description("序列号可重复产线资源配置")]
    [DisplayName("序列号可重复产线资源配置")]
    public class SnDuplicationResourceConfig : ModuleConfig<SnDuplicationResourceConfigValue>
    {
        /// <summary>
        /// 默认配置值
        /// </summary>
        public override SnDuplicationResourceConfigValue DefaultValue { get { return defaultValue; } }

        /// <summary>
        /// 默认配置值
        /// </summary>
        readonly SnDuplicationResourceConfigValue defaultValue = new SnDuplicationResourceConfigValue();
    }

    /// <summary>
    /// 序列号可重复产线资源配置
    /// </summary>
    [LabelAttribute("序列号可重复产线资源配置")]
    [RootEntityAttribute]
    [Serializable]
    public class SnDuplicationResourceConfigValue : ConfigValue
    {

        /// <summary>
        /// 可重复产线
        /// </summary>
        [LabelAttribute("可重复产线")]
        public static readonly Property<string> ResourceNamesProperty = P<SnDuplicationResourceConfigValue>.Register(e => e.ResourceNames);

        /// <summary>
        /// 可重复产线
        /// </summary>
        public string ResourceNames
        {
            // The string is read and written through the registered managed property, not a field.
            get { return this.GetProperty(ResourceNamesProperty); }
            set { this.SetProperty(ResourceNamesProperty, value); }
        }


        /// <summary>
        /// 值展示
        /// </summary>
        public override string Display()
        {
            
            // The null-coalescing keeps Display from returning null, so an unset value shows as
            // empty text.
            return (this.ResourceNames ?? string.Empty);
        }
    }
}
