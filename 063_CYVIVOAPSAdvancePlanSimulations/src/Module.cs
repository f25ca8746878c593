/*
 * On module initialization, registers ProductLeadDayExPool as the implementation resolved for
 * ProductLeadDayPool.
 */
using CYVIVO.APS.Kitting.LoadingAssignRules;
using CYVIVO.Services;
using CYVIVO.Modules;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;
using CYVIVO.APS.AdvancePlan.Simulations;
using CYVIVO.APS.Kitting;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
	class Module : DomainModule
	{
		
		public override void Initialize(IApp app)
		{
			// With a transient lifestyle, each resolution creates a new instance instead of
			// sharing one.
			AppRuntime.Service.Register<ProductLeadDayPool, ProductLeadDayExPool>(ServiceLifeStyle.Transient);
		}
	}
}
