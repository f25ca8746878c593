/*
 * Attaches a WaveRuleSelOrder value to each WaveRule as an extension property, read and written
 * through static get/set helpers, and keeps it out of WaveRule's mapped columns.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment
{
    [CompiledPropertyDeclarer]
    public class WaveRuleSelOrderDetailProperty
    {
        public static readonly Property<WaveRuleSelOrder> WaveRuleSelOrderProperty = P<WaveRule>.RegisterExtension<WaveRuleSelOrder>("WaveRuleSelOrder", typeof(WaveRuleSelOrderDetailProperty));

        public static WaveRuleSelOrder GetWaveRuleSelOrder(WaveRule me)
        {
            return me.GetProperty(WaveRuleSelOrderProperty);
        }

        public static void SetWaveRuleSelOrder(WaveRule me, WaveRuleSelOrder value)
        {
            me.SetProperty(WaveRuleSelOrderProperty, value);
        }

        internal class WaveRuleSelOrderDetailPropertyConfig : EntityConfig<WaveRule>
        {
            protected override void ConfigMeta()
            {
                // No WaveRule column is mapped for this extension, so the value is not stored in
                // WaveRule's table.
                Meta.Property(WaveRuleSelOrderDetailProperty.WaveRuleSelOrderProperty).DontMapColumn();
            }
        }
    }
}
