/*
 * Declares the CAD attachment child entity owned by CadManage, its repository that reads through
 * ElecItemDataProvider, and its mapping config, which keeps the inherited attachment mapping and
 * adds a discriminator.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Attachments;

namespace CYVIVO.Elec.Items.CAD
{
    /// <summary>
    /// CAD数据维护附件实体
    /// </summary>
    [ChildEntity]
    [Serializable]
    [Label("CAD数据维护附件")]
    public class CadAttachment : Attachment<CadManage>
    { }

    /// <summary>
    /// CAD数据维护附件资源库
    /// </summary>
    [DataProvider(typeof(ElecItemDataProvider))]
    public class CadAttachmentRepository : AttachmentRepository<CadAttachment>
    { }

    internal class CadAttachmentConfig : AttachmentEntityConfig<CadAttachment>
    {
        protected override void ConfigMeta()
        {
            base.ConfigMeta();

            // Runs after base.ConfigMeta() so the inherited attachment mapping is set up first,
            // then marks rows of this attachment type with this discriminator value.
            this.Meta.EnableDiscriminator("ELEC_CAD_ATT");
        }
    }
}
