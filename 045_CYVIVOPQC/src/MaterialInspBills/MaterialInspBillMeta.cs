/*
 * Configures how the material inspection bill and its attachment map to storage. The bill maps all
 * its properties to one table, then adds an index and sets column lengths on several properties.
 * The attachment entity and its repository reuse the generic attachment base types and add nothing
 * of their own. The attachment's config keeps the base mapping and adds only a discriminator name.
 */
using CYVIVO.Common.Attachments;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.PQC.MaterialInspBills
{
    /// <summary>
    /// 生产原料表metametadata
    /// </summary>
    internal class MaterialInspBillConfig : EntityConfig<MaterialInspBill>
    {
        /// <summary>
        /// All properties are mapped first, so the lines that follow adjust columns the mapping has
        /// already created.
        /// </summary>
        protected override void ConfigMeta()
        {
            //config entity table map
            Meta.MapTable("MATERIAL_INSP_BILL")
                .MapAllProperties();

            // The creation date is the only column given an index here.
            Meta.Property(MaterialInspBill.CreateDateProperty).ColumnMeta.HasIndex();
            Meta.Property(MaterialInspBill.ResponsibleProperty).ColumnMeta.HasLength(2000);
            // The joined text columns below get a length of 4000, twice the 2000 set for the
            // responsible column.
            Meta.Property(MaterialInspBill.JoinResponsibleProperty).ColumnMeta.HasLength(4000);
            Meta.Property(MaterialInspBill.JoinDefectCodesProperty).ColumnMeta.HasLength(4000);
            Meta.Property(MaterialInspBill.JoinDefectCategoryDescProperty).ColumnMeta.HasLength(4000);
            Meta.Property(MaterialInspBill.JoinDefectDescriptionProperty).ColumnMeta.HasLength(4000);
            Meta.Property(MaterialInspBill.JoinDisplayDefectDescProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
    }


    /// <summary>
    /// 生产原料检验附件附件实体类
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember("FileName")]
    [Label("生产原料检验附件")]
    public class MaterialInspBillAttachment : Attachment<MaterialInspBill>
    {
    }

    /// <summary>
    /// 生产原料检验附件Repository
    /// </summary>
    [DataProvider(typeof(PqcEntityDataProvider))]
    public class MaterialInspBillAttachmentRepository : AttachmentRepository<MaterialInspBillAttachment>
    {
    }

    /// <summary>
    /// 生产原料检验附件附件实体类元数据
    /// </summary>
    internal class MaterialInspBillAttachmentConfig : AttachmentEntityConfig<MaterialInspBillAttachment>
    {
        protected override void ConfigMeta()
        {
            // The base call keeps the standard attachment mapping; leaving it out would drop that
            // configuration.
            base.ConfigMeta();

            // The discriminator string is an abbreviation that differs from the class name and is
            // used exactly as written.
            Meta.EnableDiscriminator("MateInspBillAttachment");
        }
    }
}
