using System;
using System.Collections.Generic;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Transactions;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// Marked serializable so it can be passed as an adjustment request. Each line in DtlList must
    /// be serializable too.
    /// </summary>
    [Serializable]
    public class StockAdjustData
    {
        /// <summary>
        /// 订单类型
        /// </summary>
        public OrderType OrderType { get; set; }

        /// <summary>
        /// 单据小类Id
        /// </summary>
        public double TranscationId { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// 工作单元
        /// </summary>
        public double EnterpriseId { get; set; }

        /// <summary>
        /// 库存明细
        /// </summary>
        public List<StockAdjustDtlData> DtlList { get; set; }
    }

    /// <summary>
    /// One adjustment line: the item, the quantity and its order number.
    /// </summary>
    [Serializable]
    public class StockAdjustDtlData
    {
        /// <summary>
        /// 物料
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 单号
        /// </summary>
        public string OrderNo { get; set; }
    }
}
