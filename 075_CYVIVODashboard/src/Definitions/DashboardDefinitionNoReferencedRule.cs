/*
 * Blocks deleting a DashboardDefinition while it is still referenced. The rule is given
 * DashboardModule's definition-id property, so any module that points at the definition counts as
 * a reference.
 */
using CYVIVO.Dashboard.Definitions;
using CYVIVO.Dashboard.Modules;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using System.ComponentModel;

namespace CYVIVO.Dashboard.Definitions {
	[DisplayName("看板定义规则"), Description("看板定义被引用了不能删除")]
	public class DashboardDefinitionNoReferencedRule : NoReferencedRule<DashboardDefinition> {
		public DashboardDefinitionNoReferencedRule() : base() {
			Properties.Add(DashboardModule.DashboardDefinitionIdProperty);
		}
	}
}
