/*
 * Maps DashboardModule to table DASHBOARD_MODULE with all properties as columns, switches off
 * InvOrg and enables phantoms, the same setup as DashboardDefinition.
 */
using CYVIVO.Dashboard.Modules;
using CYVIVO.Data;
using CYVIVO.MetaModel;

namespace CYVIVO.Dashboard.Modules {
	internal class DashboardModuleConfig : EntityConfig<DashboardModule> {
		protected override void ConfigMeta() {
			Meta.MapTable("DASHBOARD_MODULE")
				.MapAllProperties();
			Meta.DisableInvOrg();
			Meta.EnablePhantoms();
		}
	}
}
