/*
 * Declares the attachment child entity of an outbound bill, its repository served by
 * QmsEntityDataProvider, and a config that adds a discriminator to the base attachment metadata.
 */
using System;
using CYVIVO.Common.Attachments;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS;
using CYVIVO.Domain;

namespace CYVIVO.OQC.OutboundBills
{
    [Serializable]
    [ChildEntity]
    [Label("附件清单")]
    public class OutboundBillAttachment : Attachment<OutboundBill>
    {
    }

    [DataProvider(typeof(QmsEntityDataProvider))]
    public class OutboundBillAttachmentRepository : AttachmentRepository<OutboundBillAttachment>
    {
    }

    class OutboundBillAttachmentConfig : AttachmentEntityConfig<OutboundBillAttachment>
    {
        protected override void ConfigMeta()
        {
            // The base attachment metadata is configured first, so the discriminator is added on
            // top of it.
            base.ConfigMeta();
            this.Meta.EnableDiscriminator("QMS_OBB_INSP_BILL");
        }
    }
}
