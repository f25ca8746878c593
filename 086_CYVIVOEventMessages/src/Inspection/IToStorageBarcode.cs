using CYVIVO.EventMessages.Receipt;

namespace CYVIVO.EventMessages.Inspection
{
    /// <summary>
    /// 条码入库服务（由成品入库实现）
    /// </summary>
    public interface IToStorageBarcode
    {
        /// <summary>
        /// 单条码入库
        /// </summary>
        void ToStorageBarcode(ToStorageBarcodeEvent evt);

        /// <summary>
        /// 按父标签下的条码列表入库
        /// </summary>
        void ToStorageByBarcodes(ToStorageBarcodeInfoEvent evt);

        /// <summary>
        /// 工单入库仓库标识
        /// </summary>
        double GetWoWarehouse();

        /// <summary>
        /// 工单条码上架（不创建ASN），返回回写MES的条码信息
        /// </summary>
        UpdateMesSnInfo ToStorageIn(double workOrderId, string barcode);
    }
}
