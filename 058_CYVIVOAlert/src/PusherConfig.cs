using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Alert
{
	internal class PusherConfig : EntityConfig<Pusher>
	{
		protected override void ConfigMeta()
		{
            // Maps to AL_PUSHER with soft delete enabled.
            Meta.MapTable("AL_PUSHER")
                .MapAllProperties();
            Meta.Property(Pusher.MessageTemplateProperty).MapColumn().HasLength(4000);
            Meta.EnablePhantoms();
		}
	}
}
