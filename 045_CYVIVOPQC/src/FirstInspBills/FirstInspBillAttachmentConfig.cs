using CYVIVO.Common.Attachments;

 

namespace CYVIVO.PQC.FirstInspBills
{
    internal class FirstInspBillAttachmentConfig : AttachmentEntityConfig<FirstInspBillAttachment>
    {
        protected override void ConfigMeta()
        {
            base.ConfigMeta();
            // Discriminator separates these attachments from other kinds in shared storage.
            Meta.EnableDiscriminator("FirstInspBill");
        }
    }
}
