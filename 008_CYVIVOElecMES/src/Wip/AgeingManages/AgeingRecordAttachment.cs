namespace CYVIVO.Elec.MES.Wip.AgeingManages
{
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using System;
    using CYVIVO.Common.Attachments;
    using CYVIVO.Domain;

    /// <summary>
    /// 老化缺陷附件
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("老化缺陷附件")]
    public class AgeingRecordAttachment : Attachment<AgeingRecord>
    {
    }

    /// <summary>
    /// 老化缺陷附件 的仓储抽象。
    /// </summary>
    [DataProvider(typeof(MesElecEntityDataProvider))]
    public class AgeingRecordAttachmentRepository : AttachmentRepository<AgeingRecordAttachment>
    {
    }
}
