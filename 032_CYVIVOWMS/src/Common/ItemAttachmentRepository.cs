/*
 * Repository for ItemAttachment that uses the attachment base and the WMS core data provider.
 */
using CYVIVO;

using CYVIVO.Domain;
using CYVIVO.Common.Attachments;

namespace CYVIVO.WMS.Common
{
    [DataProvider(typeof(WmsCoreEntityDataProvider))]
    public class ItemAttachmentRepository : AttachmentRepository<ItemAttachment>
    {
    }
}
