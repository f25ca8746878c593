/*
 * Maps Message to the SYS_MESSAGE table with all its properties, widens the Content column to 4000
 * characters and enables phantoms for the entity.
 */
using CYVIVO;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.Common.Messages
{
    class MessagesConfig : EntityConfig<Message>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("SYS_MESSAGE").MapAllProperties();
            this.Meta.Property(Message.ContentProperty).ColumnMeta.HasLength(4000);
            
            
            this.Meta.EnablePhantoms();
        }
    }
}
