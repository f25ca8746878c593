using System;
using CYVIVO.Inventory.Onhands;

namespace CYVIVO.Inventory.Transactions
{
    /// <summary>
    /// 一笔库存移动：从（库位、LPN、库存状态）到（库位、LPN、库存状态）的数量
    /// </summary>
    [Serializable]
    public class StockTrans
    {
        /// <summary>来源库位</summary>
        public double? FromLocationId { get; set; }

        /// <summary>来源LPN</summary>
        public string FromLpn { get; set; }

        /// <summary>来源库存状态</summary>
        public OnhandState? FromOnhandState { get; set; }

        /// <summary>目标库位</summary>
        public double? ToLocationId { get; set; }

        /// <summary>目标LPN</summary>
        public string ToLpn { get; set; }

        /// <summary>目标库存状态</summary>
        public OnhandState? ToOnhandState { get; set; }

        /// <summary>数量</summary>
        public decimal Qty { get; set; }
    }
}
