using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.MrpAssignReports
{
    /// <summary>
    /// 供应来源类型
    /// </summary>
    public enum SupplySourceType
    {
        /// <summary>
        /// 实时库存
        /// </summary>
        [Label("实时库存")]
        RealTimeStock = 0,

        /// <summary>
        /// 在线库存
        /// </summary>
        [Label("在线库存")]
        OnlineInventory = 10,

        /// <summary>
        /// 采购单(在途)
        /// </summary>
        [Label("采购单(在途)")]
        OnWayPurchaseOrder = 20,

        /// <summary>
        /// 请购单(在途)
        /// </summary>
        [Label("请购单(在途)")]
        OnWayPurchaseRequest = 21,

        /// <summary>
        /// 待检验(在途)
        /// </summary>
        [Label("待检验(在途)")]
        OnWayWillTest = 22,

        /// <summary>
        /// 待入库(在途)
        /// </summary>
        [Label("待入库(在途)")]
        OnWayWillInStock = 23,

        /// <summary>
        /// 生产建议
        /// </summary>
        [Label("生产建议")]
        ProductAdvice = 30,

        /// <summary>
        /// 采购建议
        /// </summary>
        [Label("采购建议")]
        PurchaseAdvice = 40,

        /// <summary>
        /// 生产订单
        /// </summary>
        [Label("生产订单")]
        ProductOrder = 50,

        /// <summary>
        /// 生产计划
        /// </summary>
        [Label("生产计划")]
        ProductPlan = 60,

        /// <summary>
        /// 生产排程
        /// </summary>
        [Label("生产排程")]
        ProductSchedule = 70,

        /// <summary>
        /// 预测订单
        /// </summary>
        [Label("预测订单")]
        Forecast = 80,

        /// <summary>
        /// 在制工单
        /// </summary>
        [Label("在制工单")]
        WipOrder = 90,

        PlanOrder = ProductPlan,
        SuggestOrder = ProductAdvice,
    }
}
