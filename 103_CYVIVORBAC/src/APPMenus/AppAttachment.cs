/*
 * Declares the attachment entity owned by AppMenu, its repository and its metadata configuration;
 * the configuration keeps the base attachment setup and then adds a discriminator and the
 * DisableInvOrg setting.
 */
using CYVIVO.Common.Attachments;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Rbac.APPMenus
{
    [Serializable]
    [ChildEntity]
    [Label("APP附件")]
    public class AppAttachment : Attachment<AppMenu>
    {
    }

    public class AppAttachmentRepository : AttachmentRepository<AppAttachment>
    {
        public AppAttachmentRepository()
        {

        }
    }
    internal class AppAttachmentConfig : AttachmentEntityConfig<AppAttachment>
    {
        protected override void ConfigMeta()
        {
            base.ConfigMeta();
            // Runs after base.ConfigMeta, so the discriminator value "AppMenuAttachment" is added
            // on top of the inherited attachment mapping.
            this.Meta.EnableDiscriminator("AppMenuAttachment");
            this.Meta.DisableInvOrg();
        }
    }

}
