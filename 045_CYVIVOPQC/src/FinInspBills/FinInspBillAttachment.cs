/*
 * Declares the attachment child entity of FinInspBill, its repository bound to the PQC data
 * provider, and a config that reuses the base attachment mapping.
 */
using CYVIVO.Common.Attachments;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.PQC.Common;

namespace CYVIVO.PQC.FinInspBills
{
    [Serializable]
    [ChildEntity]
    [DisplayMember("FileName")]
    [Label("成品检验附件")]
    public class FinInspBillAttachment : Attachment<FinInspBill>
    {
    }

    [DataProvider(typeof(PqcEntityDataProvider))]
    public class FinInspBillAttachmentRepository : AttachmentRepository<FinInspBillAttachment>
    {
    }

    class FinInspBillAttachmentConfig : AttachmentEntityConfig<FinInspBillAttachment>
    {
        protected override void ConfigMeta()
        {
            base.ConfigMeta();
            // Base mapping runs first, then this discriminator value marks these attachment rows.
            base.Meta.EnableDiscriminator("PqcFinInspBill");
        }
    }
}
