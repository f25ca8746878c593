/*
 * Attaches a ReplenishSetting to each ReplenishRule as an extension property, read and written
 * through the two static accessors. The nested config marks the property unmapped, so it has no
 * column and is not stored with the rule.
 */
using CYVIVO.Domain;
using CYVIVO.Inventory.Strategy;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Shipment
{
    [CompiledPropertyDeclarer]
    public class ReplenishSettingExt
    {
        /// <summary>
        /// Reads the value held on the rule instance; since the property has no column, nothing is
        /// loaded from the rule's row for it.
        /// </summary>
        public static ReplenishSetting GetAttacReplenishSetting(ReplenishRule me)
        {
            return me.GetProperty(AttacReplenishSettingProperty);
        }

        public static void SetAttacReplenishSetting(ReplenishRule me, ReplenishSetting value)
        {
            me.SetProperty(AttacReplenishSettingProperty, value);
        }

        //为了可以引用到此扩展属性，故采用扩展属性外部化的方法定义ReplenishRule
        public static readonly Property<ReplenishSetting> AttacReplenishSettingProperty = P<ReplenishRule>.RegisterExtension<ReplenishSetting>("ReplenishSettingExt", typeof(ReplenishSettingExt));

        internal class ReplenishRuleExtConfig : EntityConfig<ReplenishRule>
        {
            protected override void ConfigMeta()
            {
                Meta.Property(AttacReplenishSettingProperty).DontMapColumn();
            }
        }
    }
}
