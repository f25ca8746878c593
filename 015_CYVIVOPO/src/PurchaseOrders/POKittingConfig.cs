/*
 * Declares a module setting that holds one boolean, IsKitting. Its label asks whether an order may
 * be created only after outsourced material issue is fully kitted. POKittingConfig returns one
 * shared default value, in which IsKitting stays at the bool default, false.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.PO.PurchaseOrders
{
    [DisplayName("是否委外领料齐套后才允许建单")]
    [Description("是否委外领料齐套后才允许建单")]
    public class POKittingConfig : ModuleConfig<POKittingConfigValue>
    {
        /// <summary>
        /// The same instance is returned on every DefaultValue read, so a caller that modifies it
        /// also changes the default seen by later reads.
        /// </summary>
        private readonly POKittingConfigValue defaultValue = new POKittingConfigValue();

        public override POKittingConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }

    [Serializable]
    [Label("是否委外领料齐套后才允许建单")]
    [CYVIVO.Domain.RootEntity]
    public class POKittingConfigValue : ConfigValue
    {
        [Label("是否委外领料齐套后才允许建单")]
        public static readonly Property<bool> IsKittingProperty = P<POKittingConfigValue>.Register(e => e.IsKitting);

        public bool IsKitting
        {
            get { return GetProperty(IsKittingProperty); }
            set { SetProperty(IsKittingProperty, value); }
        }
    }
}
