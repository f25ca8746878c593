/*
 * Maps the FittingChange entity to the EMS_FITTING_CHANGE table, maps all of its properties and
 * enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.EMS.Fittings.Changes
{
	internal class FittingChangeConfig : EntityConfig<FittingChange>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("EMS_FITTING_CHANGE").MapAllProperties();
		    Meta.EnablePhantoms();
		}

	}
}
