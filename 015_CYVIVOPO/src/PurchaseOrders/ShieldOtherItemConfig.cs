/*
 * Declares a boolean setting, IsShield, whose label asks whether other material types should be
 * hidden. ShieldOtherItemConfig returns one shared default value built by the parameterless
 * constructor, so IsShield stays at the bool default, false. Changes to that shared default
 * instance persist for later reads.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;

namespace CYVIVO.PO.PurchaseOrders
{
    [DisplayName("屏蔽其他物料类型配置")]
    [Description("屏蔽其他物料类型配置")]
    public class ShieldOtherItemConfig : ModuleConfig<ShieldOtherItemConfigValue>
    {
        private readonly ShieldOtherItemConfigValue defaultValue = new ShieldOtherItemConfigValue();

        public override ShieldOtherItemConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }

    [Serializable]
    [Label("屏蔽其他物料类型配置")]
    [CYVIVO.Domain.RootEntity]
    public class ShieldOtherItemConfigValue : ConfigValue
    {
        [Label("是否屏蔽其他物料类型")]
        public static readonly Property<bool> IsShieldProperty = P<ShieldOtherItemConfigValue>.Register(e => e.IsShield);

        public bool IsShield
        {
            get { return GetProperty(IsShieldProperty); }
            set { SetProperty(IsShieldProperty, value); }
        }
    }
}
