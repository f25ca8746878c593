/*
 * Maps every WaveRuleLimit property to table WAVE_RULE_LIMIT and enables phantoms, the same setup
 * as the detail table.
 */
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Shipment;

namespace CYVIVO.WMS.Shipment
{
	internal class WaveRuleLimitConfig : EntityConfig<WaveRuleLimit>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("WAVE_RULE_LIMIT").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}
