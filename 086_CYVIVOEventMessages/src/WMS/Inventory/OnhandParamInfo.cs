using System;

namespace CYVIVO.EventMessages.WMS.Inventory
{
    /// <summary>
    /// Identifies stock by item, lot, production batch, colour masterbatch and warehouse. Qty is
    /// the on-hand quantity for that combination.
    /// </summary>
    [Serializable]
    public class OnhandParamInfo
    {
        /// <summary>
        /// 物料
        /// </summary>
        public double ItemId { get; set; }
        /// <summary>
        /// lot号
        /// </summary>
        public string LotCode { get; set; }
        /// <summary>
        /// 物料Lot信息-生产批次
        /// </summary>
        public string ProductBatch { get; set; }
        /// <summary>
        /// 物料Lot信息-仓库库位id
        /// </summary>
        public double WarehouseId { get; set; }
        /// <summary>
        /// 物料Lot信息-色母批次号
        /// </summary>
        public string ColorMasterBatch { get; set; }
        /// <summary>
        /// 库存数量
        /// </summary>
        public decimal Qty { get; set; }
    }
}
