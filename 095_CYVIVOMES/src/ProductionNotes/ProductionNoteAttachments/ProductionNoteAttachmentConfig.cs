/*
 * Sets up metadata for production note attachments on top of the shared attachment setup.
 */
using CYVIVO.Common.Attachments;
using CYVIVO.Domain;

namespace CYVIVO.MES.ProductionNotes.ProductionNoteAttachments
{
    /// <summary>
    /// 附件实体配置
    /// </summary>
    
    internal class ProductionNoteAttachmentConfig : AttachmentEntityConfig<ProductionNoteAttachment>
    {
        #region 覆盖方法

        /// <summary>
        /// 配置Meta
        /// </summary>
        protected override void ConfigMeta()
        {
            base.ConfigMeta();
            // Adds the "ProductionNoteAttachment" discriminator after the base setup has run.
            Meta.EnableDiscriminator("ProductionNoteAttachment");
        }

       
        #endregion
    }
}
