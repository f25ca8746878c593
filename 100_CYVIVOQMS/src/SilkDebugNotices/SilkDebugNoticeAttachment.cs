/*
 * Declares the attachment child entity of SilkDebugNotice together with its config and repository.
 * The config keeps the base attachment setup and then sets the SILK_DEBUG_NOTE discriminator, and
 * the repository reads through QmsEntityDataProvider.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.Common.Attachments;

namespace CYVIVO.QMS.SilkDebugNotices
{
    [Serializable]
    [ChildEntity]
    [Label("附件")]
    public class SilkDebugNoticeAttachment : Attachment<SilkDebugNotice>
    {

    }

    class SilkDebugNoticeAttachmentConfig : AttachmentEntityConfig<SilkDebugNoticeAttachment>
    {
        protected override void ConfigMeta()
        {
            base.ConfigMeta();
            // Runs after base.ConfigMeta, so the discriminator is added to the mapping the base
            // already built.
            Meta.EnableDiscriminator("SILK_DEBUG_NOTE");
        }
    }

    [DataProvider(typeof(QmsEntityDataProvider))]
    public class SilkDebugNoticeAttachmentRepository : AttachmentRepository<SilkDebugNoticeAttachment> { }
}
