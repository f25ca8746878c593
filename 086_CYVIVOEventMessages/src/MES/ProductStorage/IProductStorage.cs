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
    }
}
