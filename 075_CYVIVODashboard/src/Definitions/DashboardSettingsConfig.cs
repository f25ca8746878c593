/*
 * Maps DashboardSettings to table DASHBOARD_SETTINGS. After mapping every property, it widens the
 * Parameter and Layout columns to MAX and the UITemplate column to 2000, so long JSON, xaml and
 * type names fit. It also enables phantoms.
 */
using CYVIVO.Dashboard.Definitions;
using CYVIVO.Data;
using CYVIVO.MetaModel;

namespace CYVIVO.Dashboard.Definitions {
	internal class DashboardSettingsConfig : EntityConfig<DashboardSettings> {
		protected override void ConfigMeta() {
			Meta.MapTable("DASHBOARD_SETTINGS")
				.MapAllProperties();
			// These column settings come after MapAllProperties so they replace the default column
			// lengths.
			Meta.Property(DashboardSettings.ParameterProperty).MapColumn().HasLength("MAX");
			Meta.Property(DashboardSettings.UITemplateProperty).MapColumn().HasLength("2000");
			Meta.Property(DashboardSettings.LayoutProperty).MapColumn().HasLength("MAX");
			Meta.EnablePhantoms();
		}
	}
}
