/*
 * Configures inspection attachment metadata. The inherited attachment setup runs first, then a
 * discriminator value for this inspection's attachments is enabled.
 */
using CYVIVO.Common.Attachments;
using CYVIVO.ManagedProperty;

namespace CYVIVO.QMS.StorageInspections
{
    /// <summary>
    /// 监装检验附件
    /// </summary>
    internal class StorageInspectionAttachmentConfig : AttachmentEntityConfig<StorageInspectionAttachment>
    {
        protected override void ConfigMeta()
        {
            base.ConfigMeta();
            Meta.EnableDiscriminator("QMS_Storage_Inspection");
        }
    }
}
