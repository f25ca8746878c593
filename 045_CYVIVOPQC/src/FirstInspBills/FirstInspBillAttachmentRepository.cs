using CYVIVO.Common.Attachments;

using CYVIVO.Domain;
 

namespace CYVIVO.PQC.FirstInspBills
{
    /// <summary>
    /// 功能描述：首检附件仓库
    /// </summary>
    [DataProvider(typeof(PqcEntityDataProvider))]
    public class FirstInspBillAttachmentRepository : AttachmentRepository<FirstInspBillAttachment>
    {
    }
}
