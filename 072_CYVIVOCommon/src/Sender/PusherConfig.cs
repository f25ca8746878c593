/*
 * Maps Pusher to AL_PUSHER with all properties as columns, sizes the MessageTemplate column at
 * 4000 characters and enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Common.Sender
{
    class PusherConfig : EntityConfig<Pusher>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("AL_PUSHER").MapAllProperties();
            Meta.Property(Pusher.MessageTemplateProperty).MapColumn().HasLength(4000);
            Meta.EnablePhantoms();
        }
    }
}
