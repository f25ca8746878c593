using CYVIVO.Services;

namespace CYVIVO.EventMessages.WMS.Receipt
{
    /// <summary>
    /// 采购入库单 接口
    /// </summary>
    public interface IReceiptAsnRelative
    {
        /// <summary>
        /// 获取采购退料数量
        /// </summary>
        /// <param name="reservationNo"></param>
        /// <param name="reservationLineNo"></param>
        /// <returns></returns>
        decimal getAsnMaterialReturnQty(string reservationNo, string reservationLineNo);
    }

}
