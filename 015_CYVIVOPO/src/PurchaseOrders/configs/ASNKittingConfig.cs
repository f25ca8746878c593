using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.PO.PurchaseOrders.configs
{
    /// <summary>
    /// ASN齐套: 委外入库时是否校验领料齐套
    /// </summary>
    [DisplayName("ASN齐套")]
    [Description("委外入库时是否校验领料齐套")]
    public class ASNKittingConfig : ModuleConfig<ASNKittingConfigValue>
    {
        public override ASNKittingConfigValue DefaultValue => new ASNKittingConfigValue();
    }

    [Serializable]
    [Label("ASN齐套")]
    [RootEntity]
    public class ASNKittingConfigValue : ConfigValue
    {
        [Label("委外入库是否校验齐套")]
        public static readonly Property<bool> IsKittingProperty = P<ASNKittingConfigValue>.Register(e => e.IsKitting);

        /// <summary>
        /// Set when an outsourced receipt is checked against the kitting of its purchase order.
        /// </summary>
        public bool IsKitting
        {
            get { return GetProperty(IsKittingProperty); }
            set { SetProperty(IsKittingProperty, value); }
        }
    }
}
