/*
 * Maps the ageing-record attachment entity by applying the shared attachment setup first, then
 * adding its own discriminator value.
 */
namespace CYVIVO.Elec.MES.Wip.AgeingManages
{
    using CYVIVO.Common.Attachments;
    using CYVIVO.MetaModel;

    internal class AgeingRecordAttachmentConfig : AttachmentEntityConfig<AgeingRecordAttachment>
    {
        protected override void ConfigMeta()
        {
            base.ConfigMeta();
            // Runs after the base setup, so the discriminator is added on top of the inherited
            // mapping.
            this.Meta.EnableDiscriminator("ELEC_AGE_REC_ATT");
        }
    }
}
