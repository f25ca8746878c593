using CYVIVO.ObjectModel;

namespace CYVIVO.EventMessages.ErpUpdaLoad
{
    /// <summary>
    /// 单据上传ERP的步骤（IErpUpload.ErpUpload 的 cloudTypeIndex，与 ErpUploadType 同值）
    /// </summary>
    public enum ErpUploadState
    {
        [Label("创建保存")]
        Create = (int)ErpUploadType.Save,

        [Label("申请审核")]
        ApplyAudit = (int)ErpUploadType.Audit,
    }
}
