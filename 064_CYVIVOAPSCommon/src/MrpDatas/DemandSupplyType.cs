/*
 * Supply and demand source codes. The four labelled kinds count down from ProductionOrder 40 to
 * OnwayInventory 10, so declaration order is not numeric order. Unlabelled codes continue from 41
 * to 53.
 */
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
        OnwayInventory = 10,
        DEMAND = 41,
        LineStockOtherOrder = 42,
        LineStockSameOrder = 43,
        Made = 44,
        Need = 45,
        Order = 46,
        PDA = 47,
        PO = 48,
        Purchase = 49,
        PurchaseDemand = 50,
        Stockpile = 51,
        Wip = 52,
        WorkOrder = 53,
        /// <summary>
        /// These aliases fold into the labelled kinds; for example ONHAND, Inventory and
        /// StockInventory all equal ActualInventory, 30.
        /// </summary>
        Intransit = OnwayInventory,
        Inventory = ActualInventory,
        ONHAND = ActualInventory,
        OnWay = OnwayInventory,
        OnWaySupply = OnwayInventory,
        Online = OnLineInventory,
        ProductOrder = ProductionOrder,
        StockInventory = ActualInventory,
    }
}
