/*
 * Repository for PurAsnAttachment whose data access goes through ReceiptEntityDataProvider.
 */
using CYVIVO.Common.Attachments;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Receipt.PurReceipt
{
    [DataProvider(typeof(ReceiptEntityDataProvider))]
    public class PurAsnAttachmentRepository : AttachmentRepository<PurAsnAttachment>
    {
    }
}
