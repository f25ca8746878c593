using CYVIVO.Common.Attachments;
using CYVIVO.Domain;

namespace CYVIVO.QMS.StorageInspections
{
    /// <summary>
    /// 监装检验附件仓库
    /// </summary>
    [DataProvider(typeof(QmsEntityDataProvider))]
    public class StorageInspectionAttachmentRepository : AttachmentRepository<StorageInspectionAttachment>
    {
    }
}
