/*
 * Declares the attachment type kept under Improvement, its repository served by
 * PdcaEntityDataProvider, and a config that keeps the base attachment mapping and adds the
 * discriminator value "PDCA".
 */
using System;
using System.Linq.Expressions;

using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;

using CYVIVO.Common;
using CYVIVO.Common.Attachments;

namespace CYVIVO.PDCA.Report
{
    [Label("附件")]
    [DisplayMember("FileName")]
    [Serializable]
    [ChildEntity]
    public class PdcaAttachment : Attachment<Improvement>
    {
    }

    [DataProvider(typeof(PdcaEntityDataProvider))]
    public class PdcaAttachmentRepository : AttachmentRepository<PdcaAttachment> { }
    
    internal class PdcaAttachmentConfig : AttachmentEntityConfig<PdcaAttachment>
    {
        protected override void ConfigMeta()
        {
            // Runs first, so the inherited attachment mapping is in place before the discriminator
            // is added.
            base.ConfigMeta();

            Meta.EnableDiscriminator("PDCA");
        }
    }
}
