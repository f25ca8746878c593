/*
 * Maps DashboardDefinition to table DASHBOARD_DEFINITION with every property as a column, then
 * switches off InvOrg and enables phantoms.
 */
using CYVIVO.Dashboard.Definitions;
using CYVIVO.Data;
using CYVIVO.MetaModel;

namespace CYVIVO.Dashboard.Definitions {
    internal class DashboardDefinitionConfig : EntityConfig<DashboardDefinition> {
        protected override void ConfigMeta() {
            Meta.MapTable("DASHBOARD_DEFINITION")
                .MapAllProperties();
            Meta.DisableInvOrg();
            Meta.EnablePhantoms();
        }
    }
}
