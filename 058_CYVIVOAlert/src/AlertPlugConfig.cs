/*
 * Maps AlertPlug to table AL_ALERT_PLUG with every property, widens the AlertClass column to 500
 * characters and enables phantoms.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Alert
{
	internal class AlertPlugConfig : EntityConfig<AlertPlug>
	{
		protected override void ConfigMeta()
		{
            Meta.MapTable("AL_ALERT_PLUG")
                .MapAllProperties();
            Meta.Property(AlertPlug.AlertClassProperty).MapColumn().HasLength(500);
            Meta.EnablePhantoms();
		}
	}
}
