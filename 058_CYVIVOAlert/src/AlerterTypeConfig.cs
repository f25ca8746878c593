/*
 * Maps AlerterType to table AL_ALERT_TYPE with all properties, sets the Description column to 400
 * characters and enables phantoms.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Alert
{
	internal class AlerterTypeConfig : EntityConfig<AlerterType>
	{
		protected override void ConfigMeta()
		{
            Meta.MapTable("AL_ALERT_TYPE")
                .MapAllProperties();
            Meta.Property(AlerterType.DescriptionProperty).MapColumn().HasLength(400);
            Meta.EnablePhantoms();
		}
	}
}
