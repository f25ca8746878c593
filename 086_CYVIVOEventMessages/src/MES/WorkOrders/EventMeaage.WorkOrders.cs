/*
 * Declares IWorkOrderRelative for the BOM quantity of an item on a work order, with the internal
 * DefaultWorkOrderRelative as its Service fallback; the default returns 0 for any work order and
 * item.
 */
using CYVIVO.Services;

namespace CYVIVO.EventMessages.MES.WorkOrders
{
    /// <summary>
    /// 工单相关业务实现类
    /// </summary>
    [Service(FallbackType = typeof(DefaultWorkOrderRelative))]
    public interface IWorkOrderRelative
    {
        /// <summary>
        /// 获工单取 物料的bomQty
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <param name="itemId"></param>
        /// <returns></returns>
        decimal getWorkOrderBomQty(double workOrderId, double itemId);

    }

    internal class DefaultWorkOrderRelative : IWorkOrderRelative
    {
        public decimal getWorkOrderBomQty(double workOrderId, double itemId)
        {
            return 0;
        }
    }
}
