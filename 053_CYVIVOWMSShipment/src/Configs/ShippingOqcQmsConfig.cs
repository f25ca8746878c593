/*
 * Holds one boolean switch for whether the QMS interface is used during shipping inspection. The
 * module config's default leaves the switch off.
 */
using System;
using System.ComponentModel;
using CYVIVO;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Configs
{
    #region ValueClass  
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(OqcQmsRule))]
    [Label("启用QMS接口规则")]
    public class ShippingOqcQmsConfigValue : ConfigValue
    {
        [Label("是否启用QMS接口")]
        public static readonly Property<bool> OqcQmsRuleProperty = P<ShippingOqcQmsConfigValue>.Register(e => e.OqcQmsRule);

        public bool OqcQmsRule
        {
            get { return GetProperty(OqcQmsRuleProperty); }
            set { SetProperty(OqcQmsRuleProperty, value); }
        }
        /// <summary>
        /// Shows the flag as the bool's own text, "True" or "False".
        /// </summary>
        public override string Display()
        {
            return OqcQmsRule.ToString();
        }
    }
    #endregion

    #region ComponentModelClass
    [DisplayName("是否启动QMS接口配置")]
    [Description("是否启动QMS接口配置")]
    public class ShippingOqcQmsConfig : ModuleConfig<ShippingOqcQmsConfigValue>
    {
        /// <summary>
        /// The switch is off unless it is configured, and this one instance is returned on every
        /// DefaultValue read.
        /// </summary>
        private readonly ShippingOqcQmsConfigValue defaultValue = new ShippingOqcQmsConfigValue { OqcQmsRule = false };
        public override ShippingOqcQmsConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }
    #endregion
}
