/*
 * Declares the attachment child of a product batch recipe, its repository bound to
 * MesCoreEntityDataProvider, and a config that adds a discriminator to the base attachment
 * mapping.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Common.Attachments;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductBatchRecipes
{
    /// <summary>
    /// 产品批次配方附件Attachment
    /// <para>产品批次配方附件Attachment。</para>
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("产品批次配方附件")]
    public class ProductBatchRecipeAttachment : Attachment<ProductBatchRecipe>
    {
    }

    [DataProvider(typeof(MesCoreEntityDataProvider))]
    public class ProductBatchRecipeAttachmentRepository : AttachmentRepository<ProductBatchRecipeAttachment>
    {

    }

    internal class ProductBatchRecipeAttachmentConfig : AttachmentEntityConfig<ProductBatchRecipeAttachment>
    {
        protected override void ConfigMeta()
        {
            base.ConfigMeta();
            // The discriminator value comes from nameof, so renaming the class changes the stored
            // value.
            this.Meta.EnableDiscriminator(nameof(ProductBatchRecipeAttachment));
        }
    }
}
