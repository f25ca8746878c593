/*
 * Declares a CAD attachment owned by a process BOM line, its repository, and metadata that reuses
 * the base attachment setup.
 */
using CYVIVO.Common.Attachments;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Elec.MES.Routings.ImportRoutings
{
    /// <summary>
    /// BOM 上传的 CAD 附件
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("BOM CAD附件")]
    public class ProductRoutingBomAttachment : Attachment<ProductRoutingBom>
    {

    }

    [DataProvider(typeof(MesElecEntityDataProvider))]
    public class ProductRoutingBomAttachmentRepository : AttachmentRepository<ProductRoutingBomAttachment>
    {

    }

    internal class ProductRoutingBomAttachmentConfig : AttachmentEntityConfig<ProductRoutingBomAttachment>
    {
        protected override void ConfigMeta()
        {
            base.ConfigMeta();

            // Set after the base configuration, this discriminator value separates these rows from
            // other attachment kinds.
            Meta.EnableDiscriminator("ELEC_PROD_RT_BOM_CAD_ATT");
        }
    }
}
