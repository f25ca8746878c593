/*
 * Configures metadata for PurAsnAttachment. The base attachment setup runs first, then a
 * discriminator value of PurAsn is enabled so these rows can be told apart among attachment
 * records.
 */
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Common.Attachments;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain.Validation;

namespace CYVIVO.WMS.Receipt.PurReceipt
{
    internal class PurAsnAttachmentConfig : AttachmentEntityConfig<PurAsnAttachment>
    {
        protected override void ConfigMeta()
        {
            base.ConfigMeta();
            
            // 指定判别条件为某个值
            this.Meta.EnableDiscriminator("PurAsn");
        }
    }
}
