/*
 * Order types with explicit values 0 to 3, each carrying a localizable display label.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.AdvancePlan.Models
{
    /// <summary>
    /// 订单类型（与订单类型数据的编码一致，按名称取平均制程数）
    /// </summary>
    public enum OrderPlanTypeEnum
    {
        [Label("普通")]
        Ordinary = 0,
        [Label("快件")]
        ExpressDelivery = 1,
        [Label("研发")]
        Develop = 2,
        [Label("研发快件")]
        DevelopExpress = 3,
    }
}
