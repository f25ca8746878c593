/*
 * Enumerates two order kinds, production order and process tech order, each with a display label.
 */
using CYVIVO.ObjectModel;
namespace CYVIVO.APS.Scheduling.OrderDetailInfoReports.Enums
{
    /// <summary>
    /// 订单类型
    /// </summary>
    public enum OrderType
    {
        [Label("生产订单")]
        ProductOrder = 0,

        [Label("制程工艺单")]
        ProcessTechOrder = 1

    }
}
