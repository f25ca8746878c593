/*
 * Maps the view model onto a query over Demand_Unarranged, taking all its properties, and marks it
 * as a flat, non-tree entity.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
	class APUnArrangeLoadingViewModelEntityConfig : EntityConfig<APUnArrangeLoadingViewModel>
	{
		protected override void ConfigMeta()
		{
			Meta.MapView(() => Query.From<CYVIVO.APS.AdvancePlan.Program.Entities.Demand_Unarranged>()).MapAllProperties();
			Meta.IsTreeEntity = false;
		}
	}
}
