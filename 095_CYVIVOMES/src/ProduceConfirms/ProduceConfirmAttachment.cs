/*
 * Declares the site-photo attachment child of ProduceConfirm, its repository bound to a data
 * provider, and a config that adds a discriminator on top of the base attachment mapping.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Attachments;

namespace CYVIVO.MES.ProduceConfirms
{
    [Serializable]
    [Label("现场照片")]
    [ChildEntity]
    public class ProduceConfirmAttachment: Attachment<ProduceConfirm>
    {}
    
    [DataProvider(typeof(MesCoreEntityDataProvider))]
    public class ProduceConfirmAttachmentRepository : AttachmentRepository<ProduceConfirmAttachment>
    {
    }

    internal class ProduceConfirmAttachmentConfig : AttachmentEntityConfig<ProduceConfirmAttachment>
    {
        protected override void ConfigMeta()
        {
            base.ConfigMeta();

            // After the base mapping, tags rows of this attachment type with the discriminator
            // value ProdConfirmAttachment.
            Meta.EnableDiscriminator("ProdConfirmAttachment");
        }
    }
}
