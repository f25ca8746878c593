using System.Collections.Generic;

namespace CYVIVO.EventMessages.APS.ProductOrders
{
    /// <summary>
    /// 生产订单接口：供其它模块取生产订单号、上传生产建议、取待清理的订单
    /// </summary>
    public interface IProductOrder
    {
        /// <summary>
        /// 按数量取生产订单号
        /// </summary>
        /// <param name="qty">数量</param>
        IReadOnlyList<string> GetProductOrderNos(int qty);

        /// <summary>
        /// 生产建议上传为生产订单
        /// </summary>
        /// <param name="adviceIds">生产建议Id</param>
        string UploadAdvicesToOrders(List<double> adviceIds);

        /// <summary>
        /// 待清理的销售订单号
        /// </summary>
        List<string> GetSaleOrdersToClear();

        /// <summary>
        /// 待清理的生产订单号
        /// </summary>
        List<string> GetProOrderCodesToClear();
    }
}
