/*
 * Defines attachments owned by a ProductRoutingBom and labelled as import log attachments. A
 * repository stores them through the Elec MES data provider, and a config extends the base
 * attachment mapping with a discriminator value.
 */
using CYVIVO.Common.Attachments;
using CYVIVO.Domain;
using CYVIVO.Elec.MES.Routings;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.Elec.MES.Routings
{
    [Serializable]
    [ChildEntity]
    [Label("导入日志附件")]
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

            Meta.EnableDiscriminator("ELEC_PROD_RT_BOM_ATT");
        }
    }
}
