using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.MrpDatas
{
    /// <summary>
    /// 需求类型
    /// </summary>
    public enum DemandType
    {
        /// <summary>
        /// 销售订单
        /// </summary>
        [Label("销售订单")]
        SaleOrder = 10,

        /// <summary>
        /// 销售预测
        /// </summary>
        [Label("销售预测")]
        SaleForecast = 20,

        /// <summary>
        /// 库存计划
        /// </summary>
        [Label("库存计划")]
        InventoryPlan = 30,
        AssemblyDemand = 31,
    }
}
