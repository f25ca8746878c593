/*
 * Declares StockDiff's attachment child entity, its repository bound to WmsInvEntityDataProvider,
 * and a config that keeps the base attachment mapping and adds a discriminator.
 */
using CYVIVO.Common.Attachments;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.INV.Count
{
    [Serializable]
    [ChildEntity]
    [DisplayMember("FileName")]
    [Label("盘点差异记录附件")]
    public class StockDiffAttachment : Attachment<StockDiff>
    {
    }

    [DataProvider(typeof(WmsInvEntityDataProvider))]
    public class StockDiffAttachmentRepository : AttachmentRepository<StockDiffAttachment>
    {
    }

    internal class StockDiffAttachmentConfig : AttachmentEntityConfig<StockDiffAttachment>
    {
        protected override void ConfigMeta()
        {
            base.ConfigMeta();
            // The discriminator is named after StockDiff, which marks these attachment rows as
            // belonging to StockDiff.
            Meta.EnableDiscriminator(nameof(StockDiff));
        }
    }
}
