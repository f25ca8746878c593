/*
 * Defines the attachment entity that belongs as a child to a FirstInspBill, shown by its FileName,
 * and its configuration, which applies the common attachment metadata before enabling the
 * "FirstInspBill" discriminator.
 */
using CYVIVO.Common.Attachments;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.PQC;
using CYVIVO.PQC.Common;
using CYVIVO.QMS.Common;
using System;

namespace CYVIVO.PQC.FirstInspBills
{
    [ChildEntity]
    [Label("首检附件")]
    [Serializable]
    [DisplayMember(nameof(FileName))]
    public class FirstInspBillAttachment : Attachment<FirstInspBill>
    {

    }

    class FirstInspBillAttachmentConfig : AttachmentEntityConfig<FirstInspBillAttachment>
    {
        protected override void ConfigMeta()
        {
            base.ConfigMeta();
            // Runs after the base configuration, so the discriminator is added on top of the
            // shared attachment metadata.
            Meta.EnableDiscriminator("FirstInspBill");
        }
    }
}
