/*
 * Declares the attachment type for RepairQuality records, its repository on EmsEntityDataProvider,
 * and a config that adds a discriminator value.
 */
using CYVIVO.Common.Attachments;
using CYVIVO.Domain;
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Repairs.QualityRepairs
{
    [Serializable, ChildEntity, Label("附件")]
    public class RepaireQualityAttachment : Attachment<RepairQuality>
    {
    }
    [DataProvider(typeof(EmsEntityDataProvider))]
    public class RepaireQualityAttachmentRepository : AttachmentRepository<RepaireQualityAttachment>
    {
    }
    internal class RepaireQualityAttachmentConfig : AttachmentEntityConfig<RepaireQualityAttachment>
    {
        protected override void ConfigMeta()
        {
            // Runs the base attachment mapping first, then adds the discriminator on top.
            base.ConfigMeta();
            this.Meta.EnableDiscriminator("EMS_RepairQuality");
        }
    }
}
