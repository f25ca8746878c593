using CYVIVO.Common.Attachments;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.QMS.StorageInspections
{
    /// <summary>
    /// 监装检验附件
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("附件清单")]
    public class StorageInspectionAttachment : Attachment<StorageInspection>
    {
    }
}
