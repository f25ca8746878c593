using CYVIVO.EventMessages.Receipt;

namespace CYVIVO.EventMessages.MES.ProductStorage
{
    /// <summary>
    /// 成品入库（WMS 收货后回传）
    /// </summary>
    public interface IProductStorage
    {
        /// <summary>
        /// 按WMS收货单回写入库单
        /// </summary>
        void UpdateFromWMSAsn(RemoteAsnNo remoteAsnNo);

        /// <summary>
        /// 条码是否已入库（isStored 为 true）或是否为尚未入库的完工条码（false）
        /// </summary>
        bool ValidateBarcodeIsStored(string barcode, bool isStored);
    }
}
