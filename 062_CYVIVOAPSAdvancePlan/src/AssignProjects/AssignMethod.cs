using CYVIVO.ObjectModel;

namespace CYVIVO.APS.AdvancePlan.AssignProjects
{
    /// <summary>
    /// 项目分派方式
    /// </summary>
    public enum AssignMethod
    {
        /// <summary>
        /// 订单区域
        /// </summary>
        [Label("订单区域")]
        ORDERAREA = 1,
        /// <summary>
        /// 产能均衡
        /// </summary>
        [Label("产能均衡")]
        PRODUCTEQUILIBRIUM = 2,
        priorRGOrder_perOrder = 3,
        [Label("冲产能")]
        冲产能 = 4,
        订单区间 = ORDERAREA,
    }
}
