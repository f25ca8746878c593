/*
 * Validates that a Workbranch-type definition (Fixed included, since it is the same value) has no
 * more than one settings entry. Zero or one entry passes, and Dashboard-type definitions are not
 * limited.
 */
using CYVIVO.Dashboard.Definitions;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System;
using System.ComponentModel;

namespace CYVIVO.Dashboard.Definitions {
	[DisplayName("工作台规则"), Description("工作台类型只能有一条界面配置")]
	public class DashboardDefinitionTypeRule : EntityRule<DashboardDefinition> {
		protected override void Validate(IEntity entity, RuleArgs e) {
			DashboardDefinition dashboard = entity as DashboardDefinition;
			// Reading the Count forces the lazy settings list to load.
			if (dashboard.Type == DashboardType.Workbranch && dashboard.DashboardSettingsList.Count > 1)
				e.BrokenDescription = "工作台类型只能有一条界面配置".L10N();
		}
	}
}
