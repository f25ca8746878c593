using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.MrpAssignReports
{
    /// <summary>
    /// 需求来源方
    /// </summary>
    public enum DemandSourceType
    {
        /// <summary>
        /// 销售订单
        /// </summary>
        [Label("销售订单")]
        SaleOrder = 0,

        /// <summary>
        /// 生产订单
        /// </summary>
        [Label("生产订单")]
        ProductOrder = 10,

        /// <summary>
        /// 生产建议
        /// </summary>
        [Label("生产建议")]
        ProductAdvice = 20,

        /// <summary>
        /// 制程工艺单
        /// </summary>
        [Label("制程工艺单")]
        ProcessOrder = 30,

        /// <summary>
        /// 生产计划
        /// </summary>
        [Label("生产计划")]
        ProductPlan = 39,

        /// <summary>
        /// 生产排程
        /// </summary>
        [Label("生产排程")]
        ProductSchedule = 40,

        /// <summary>
        /// 库存计划
        /// </summary>
        [Label("库存计划")]
        StockPlan = 50,

        /// <summary>
        /// 最小库存
        /// </summary>
        [Label("最小库存")]
        MinStock = 60,

        /// <summary>
        /// 在制工单
        /// </summary>
        [Label("在制工单")]
        WipWo = 70,

        /// <summary>
        /// 意向订单
        /// </summary>
        [Label("意向订单")]
        IntentionOrder = 80,
        [Label("需求管理")]
        DemandManagement = 90,
        [Label("客户需求")]
        CustomerDemand = 100,
        [Label("普通需求")]
        Normal = 110,
        [Label("虚拟需求")]
        virtualDemand = 120,
        生产计划 = ProductPlan,
        PlanExists = ProductPlan,
        ProcessOrderItem = ProcessOrder,
    }
}
