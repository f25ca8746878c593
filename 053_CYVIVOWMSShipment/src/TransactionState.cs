/*
 * Two upload states for an order transaction: ready to upload now (0) or waiting (1).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 出库单事务上传ERP的状态（作为上传方式传给出库单上传）
    /// </summary>
    public enum TransactionState
    {
        [Label("可上传")]
        UploadAvailable = 0,
        [Label("待上传")]
        WaitUpload = 1,
    }
}
