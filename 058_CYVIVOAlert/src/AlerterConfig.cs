/*
 * Maps Alerter to table AL_ALERTER with all properties, then sets column lengths of 4000 for
 * Config, 400 for Remark and MAX for AlertRepeatContent, and enables phantoms.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Alert
{
	internal class AlerterConfig : EntityConfig<Alerter>
	{
		protected override void ConfigMeta()
		{
            Meta.MapTable("AL_ALERTER")
                .MapAllProperties();
            Meta.Property(Alerter.ConfigProperty).MapColumn().HasLength(4000);
	        Meta.Property(Alerter.AlertRepeatContentProperty).ColumnMeta.HasLength("MAX");
            Meta.Property(Alerter.RemarkProperty).MapColumn().HasLength(400);
            Meta.EnablePhantoms();
		}
	}
}
