/*
 * Attaches a WaveRuleLimit to WaveRule as an extension property named WaveRuleLimit, declared
 * outside the WaveRule class. The static getter and setter read and write that property on a given
 * rule. The nested config marks it DontMapColumn, so the value travels with the object but has no
 * column in WaveRule's table.
 */
using CYVIVO;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.WMS.Shipment;

namespace CYVIVO.WMS.Shipment
{
    [CompiledPropertyDeclarer]
    public class WaveRuleLimitDetailProperty
    {
        public static readonly Property<WaveRuleLimit> WaveRuleLimitProperty = P<WaveRule>.RegisterExtension<WaveRuleLimit>("WaveRuleLimit", typeof(WaveRuleLimitDetailProperty));

        public static WaveRuleLimit GetWaveRuleLimit(WaveRule me)
        {
            return me.GetProperty(WaveRuleLimitProperty);
        }

        public static void SetWaveRuleLimit(WaveRule me, WaveRuleLimit value)
        {
            me.SetProperty(WaveRuleLimitProperty, value);
        }
	
        internal class WaveRuleLimitDetailPropertyConfig : EntityConfig<WaveRule>
        {
            protected override void ConfigMeta()
            {
				Meta.Property(WaveRuleLimitDetailProperty.WaveRuleLimitProperty).DontMapColumn();
            }
        }
    }
}
