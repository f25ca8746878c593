/*
 * A global setting deciding whether a receipt on a purchase order may exceed the ordered quantity;
 * it defaults to not allowed. Display turns the flag into the text shown for the setting.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.PO.PurchaseOrders.configs
{
    /// <summary>
    /// 采购订单是否允许超收
    /// </summary>
    [DisplayName("采购订单超收")]
    [Description("采购订单收货是否允许超过订单数量")]
    public class PoCanOverChargeConfig : GlobalConfig<PoCanOverChargeConfigValue>
    {
        /// <summary>
        /// 默认不允许超收
        /// </summary>
        public override PoCanOverChargeConfigValue DefaultValue => new PoCanOverChargeConfigValue { CanOverCharge = false };
    }

    [Serializable]
    [Label("采购订单超收")]
    [RootEntity]
    public class PoCanOverChargeConfigValue : ConfigValue
    {
        [Label("允许超收")]
        public static readonly Property<bool> CanOverChargeProperty = P<PoCanOverChargeConfigValue>.Register(e => e.CanOverCharge);

        /// <summary>
        /// 是否允许超收
        /// </summary>
        public bool CanOverCharge
        {
            get { return GetProperty(CanOverChargeProperty); }
            set { SetProperty(CanOverChargeProperty, value); }
        }

        public override string Display()
        {
            // true gives 允许 (allowed) and false gives 不允许 (not allowed); no other text is
            // produced.
            return CanOverCharge ? "允许" : "不允许";
        }
    }
}
