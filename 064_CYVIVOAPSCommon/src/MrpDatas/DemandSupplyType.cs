using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.MrpDatas
{
    /// <summary>
    /// 需求供应类型
    /// </summary>
    public enum DemandSupplyType
    {
        /// <summary>
        /// 生产订单
        /// </summary>
        [Label("生产订单")]
        ProductionOrder = 40,

        /// <summary>
        /// 实际库存
        /// </summary>
        [Label("实际库存")]
        ActualInventory = 30,

        /// <summary>
        /// 在线库存
        /// </summary>
        [Label("在线库存")]
        OnLineInventory = 20,

        /// <summary>
        /// 在途库存
        /// </summary>
        [Label("在途库存")]
        OnwayInventory = 10
    }
}
