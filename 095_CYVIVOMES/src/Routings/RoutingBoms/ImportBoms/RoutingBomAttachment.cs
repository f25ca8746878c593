/*
 * Defines routing BOM import attachments as a child entity of RoutingBomDetail. A repository
 * serves them through MesCoreEntityDataProvider, and a config tags their rows with a discriminator
 * value.
 */
using System;
using CYVIVO.Common.Attachments;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Routings.RoutingBoms.ImportBoms
{
    /// <summary>
    /// 导入工序BOM附件
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("导入日志附件")]
    public class RoutingBomAttachment : Attachment<RoutingBomDetail>
    {
    }

    /// <summary>
    /// 导入工序BOM附件库
    /// </summary>
    [DataProvider(typeof(MesCoreEntityDataProvider))]
    public class RoutingBomAttachmentRepository : AttachmentRepository<RoutingBomAttachment>
    {
    }

    /// <summary>
    /// 附件配置
    /// </summary>
    class RoutingBomAttachmentConfig : AttachmentEntityConfig<RoutingBomAttachment>
    {
        /// <summary>
        /// 配置元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            // The base configuration runs first, and the discriminator is then added on top of the
            // inherited attachment metadata.
            base.ConfigMeta();

            Meta.EnableDiscriminator("TECH_ROUTING_BOM_ATT");
        }
    }
}
