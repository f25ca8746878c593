using System;
using CYVIVO.Common.Attachments;

using CYVIVO.ObjectModel;
 

namespace CYVIVO.PQC.FirstInspBills
{
    /// <summary>
    /// 功能描述：首检附件
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("首检附件")]
    [DisplayMember("FileName")]
    public class FirstInspBillAttachment : Attachment<FirstInspBill>
    {
    }
}
