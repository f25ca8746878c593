/*
 * Maps every WaveRuleDetail property to table WAVE_RULE_DTL and enables phantoms for this entity.
 */
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Shipment;

namespace CYVIVO.WMS.Shipment
{
	internal class WaveRuleDetailConfig : EntityConfig<WaveRuleDetail>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("WAVE_RULE_DTL").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}
