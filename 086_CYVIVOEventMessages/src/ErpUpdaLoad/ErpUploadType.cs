/*
 * Numbers the ERP upload operations sent as cloudTypeIndex. ErpUploadState takes its values from
 * Save and Audit, so renumbering these members changes those states too.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.EventMessages.ErpUpdaLoad
{
    /// <summary>
    /// ERP 上传操作类型（IErpUpload.ErpUpload 的 cloudTypeIndex，与 ERP 接口的操作类型同序）
    /// </summary>
    public enum ErpUploadType
    {
        [Label("保存")]
        Save = 0,

        [Label("下推")]
        Push = 1,

        [Label("审核")]
        Audit = 2,

        [Label("提交")]
        Submit = 3,

        [Label("报工")]
        ReportOrder = 4,

        [Label("挂起")]
        Suspend = 5,

        [Label("反挂起")]
        UnSuspend = 6,

        [Label("强制结案")]
        ForceClose = 7,

        [Label("业务终止")]
        Terminate = 8,

        [Label("整单关闭")]
        BillClose = 9,

        [Label("业务结束")]
        BusinessEnd = 10,

        [Label("删除")]
        Delete = 11,

        [Label("反审")]
        UnAudit = 12,

        /// <summary>
        /// These aliases share 0 and 1 with Save and Push, so ToString on those values may return
        /// either name.
        /// </summary>
        保存 = Save,
        下推 = Push,
    }
}
