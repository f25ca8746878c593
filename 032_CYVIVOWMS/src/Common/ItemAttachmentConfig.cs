/*
 * Keeps the base attachment mapping, then enables a discriminator with the value "Item", so these
 * rows are marked as item attachments.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Common;
using CYVIVO.Common.Attachments;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// ItemAttachmentConfig
    /// </summary>
    internal class ItemAttachmentConfig : AttachmentEntityConfig<ItemAttachment>
    {
        protected override void ConfigMeta()
        {
            base.ConfigMeta();
            Meta.EnableDiscriminator("Item");
        }
    }
}
