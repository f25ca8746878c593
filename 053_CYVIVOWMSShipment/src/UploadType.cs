using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 出库单上传ERP的步骤（取值即上传方式：0 保存、1 下推、2 审核）
    /// </summary>
    public enum UploadType
    {
        [Label("WMS保存")]
        WmsSave = 0,
        [Label("ERP下推")]
        ErpDown = 1,
        [Label("ERP审核")]
        ErpAudit = 2,
        /// <summary>
        /// 调拨申请单审核（调拨申请单上传的第一步）
        /// </summary>
        [Label("单据审核")]
        BillAudit = 0,
    }
}
