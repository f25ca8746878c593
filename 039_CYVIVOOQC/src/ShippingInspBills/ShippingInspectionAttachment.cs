/*
 * Stores file attachments of shipping inspection bills as child entities of ShippingInspBill, read
 * and written through a repository using OqcEntityDataProvider.
 */
using System;
using CYVIVO.Common.Attachments;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.OQC.ShippingInspBills
{
    [Serializable]
    [ChildEntity]
    [DisplayMember(nameof(ShippingInspBillAttachment.FileName))]
    [Label("成品检验单附件")]
    public class ShippingInspBillAttachment : Attachment<ShippingInspBill>
    {
    }

    [DataProvider(typeof(OqcEntityDataProvider))]
    public class ShippingInspBillAttachmentRepository : AttachmentRepository<ShippingInspBillAttachment>
    {
    }

    class ShippingInspBillAttachmentConfig : AttachmentEntityConfig<ShippingInspBillAttachment>
    {
        protected override void ConfigMeta()
        {
            base.ConfigMeta();

            // Runs after the base mapping and tags these attachment rows with the ShipInspBill
            // discriminator value.
            this.Meta.EnableDiscriminator("ShipInspBill");
        }
    }
}
