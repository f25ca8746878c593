/*
 * Carries one item-and-warehouse pull request, its quantity and demand mode, from shortage check
 * to stock-order creation.
 */
using System;
using CYVIVO.LES.Commons;

namespace CYVIVO.LES.StockOrders.Service
{
    [Serializable()]
    public class PullCreateStockOrderInfo
    {
        public decimal Qty { get; set; }
        public double ItemId { get; set; }
        public double WarehouseId { get; set; }
        //拉动类型
        public DemandMode DemandType { get; set; }
    }
}
