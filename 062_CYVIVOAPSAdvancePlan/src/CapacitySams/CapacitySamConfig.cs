/*
 * Holds three validation rules. Two of them check CapacitySam on create and update: one rejects a
 * non-positive SAM, and the other rejects a row whose factory, resource group, process and product
 * model repeat an existing record. The third runs on ResourceGroup delete and blocks removal while
 * any capacity SAM still references the group. Each rule signals failure by setting
 * BrokenDescription on the rule arguments.
 */
using System.ComponentModel;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.APS.Common.ResourceGroups;

namespace CYVIVO.APS.AdvancePlan.CapacitySams
{
	[DisplayName("产能定额设置验证规则")]
	[Description("产能定额设置验证规则")]
	public class CapacitySamRule: EntityRule<CapacitySam>
	{
		public CapacitySamRule()
		{
			this.Scope = EntityStatusScopes.Create | EntityStatusScopes.Update;
		}
		protected override void Validate(Domain.IEntity entity, RuleArgs e) {
			CapacitySam capacitySam = entity as CapacitySam;
			if (capacitySam.SAM <= 0)
				e.BrokenDescription = "工艺定额必须大于0".L10N();
		}
	}

	[DisplayName("工厂、资源组、制程、产品机型不能重复")]
	[Description("工厂、资源组、制程、产品机型不能重复")]
	public class CapacitySamNotDuplicate:EntityRule<CapacitySam>
	{
		public CapacitySamNotDuplicate()
		{
			this.Scope = EntityStatusScopes.Create | EntityStatusScopes.Update;
		}
		protected override void Validate(Domain.IEntity entity, RuleArgs e)
		{
			CapacitySam capacitySam = entity as CapacitySam;
			var capacityService = AppRuntime.Service.Resolve<CapacitySamController>();
			// Duplicate detection is delegated to CapacitySamController.ExistsCapacitySam, which
			// is resolved from the service container on every validation.
			if (capacityService.ExistsCapacitySam(capacitySam))
				e.BrokenDescription = "工厂、资源组、制程、产品机型不能重复".L10N();
		}
	}


	[DisplayName("资源组删除规则")]
	[Description("产能定额引用了资源组，不允许删除")]
	public class CapacitySamDelResGroupRule : EntityRule<ResourceGroup>
	{
		public CapacitySamDelResGroupRule()
		{
			this.Scope = EntityStatusScopes.Delete;
		}
		protected override void Validate(Domain.IEntity entity, RuleArgs e)
		{
			ResourceGroup resourceGroup = entity as ResourceGroup;
			var capacityService = AppRuntime.Service.Resolve<CapacitySamController>();
			// The check uses only the group's Id; the group's name goes into the message.
			if (capacityService.ExistsResourceGroup(resourceGroup.Id))
				e.BrokenDescription = "产能定额引用了资源组[{0}]，不允许删除".L10nFormat(resourceGroup.Name);
		}
	}
}
