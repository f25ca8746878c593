using System;
using CYVIVO.Common.Attachments;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionNotes.ProductionNoteAttachments
{
    /// <summary>
    /// 附件
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("附件")]
    public class ProductionNoteAttachment : Attachment<ProductionNote>
    {
    }

    /// <summary>
    /// 附件仓储
    /// </summary>
    [DataProvider(typeof(MesCoreEntityDataProvider))]
    public class ProductionNoteAttachmentRepository : AttachmentRepository<ProductionNoteAttachment>
    {
    }
}
