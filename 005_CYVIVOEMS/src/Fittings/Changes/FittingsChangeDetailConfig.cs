/*
 * Maps FittingChangeDetail to the EMS_FITTING_CHA_DTL table, maps all of its properties and
 * enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.EMS.Fittings.Changes
{
    internal class FittingsChangeDetailConfig : EntityConfig<FittingChangeDetail>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("EMS_FITTING_CHA_DTL").MapAllProperties();
			Meta.EnablePhantoms();
        }

	}
}
