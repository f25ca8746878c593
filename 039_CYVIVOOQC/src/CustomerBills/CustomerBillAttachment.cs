/*
 * Declares an attachment entity that is a child of CustomerBill, its repository served by
 * OqcEntityDataProvider, and a config that keeps the base attachment metadata before adding its
 * own setting.
 */
using System;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Common.Attachments;

namespace CYVIVO.OQC.CustomerBills
{
    [Serializable]
    [ChildEntity]
    [Label("附件清单")]
    public class CustomerBillAttachment : Attachment<CustomerBill> { }

    [DataProvider(typeof(OqcEntityDataProvider))]
    public class CustomerBillAttachmentRepository : AttachmentRepository<CustomerBillAttachment> { }

    public class CustomerBillAttachmentConfig : AttachmentEntityConfig<CustomerBillAttachment>
    {
        protected override void ConfigMeta()
        {
            base.ConfigMeta();
            // Runs after base.ConfigMeta so the discriminator value is added on top of the
            // inherited attachment mapping.
            Meta.EnableDiscriminator("CustomerBillAttachment");
        }
    }
}
