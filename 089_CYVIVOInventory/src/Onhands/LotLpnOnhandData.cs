/*
 * Carries one batch/LPN onhand row as a flat result object: ids, location code and name, lot, LPN,
 * extension property, quantities, storer/project/task, and the state as display text. It has no
 * behaviour.
 */
namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 批次LPN库存数据（接口返回用）
    /// </summary>
    public class LotLpnOnhandData
    {
        /// <summary>
        /// 批次LPN库存Id
        /// </summary>
        public double Id { get; set; }

        public double ItemId { get; set; }

        public double WarehouseId { get; set; }

        /// <summary>
        /// 库位Id
        /// </summary>
        public double LocationId { get; set; }

        /// <summary>
        /// 库位编码
        /// </summary>
        public string LocationCode { get; set; }

        /// <summary>
        /// 库位名称
        /// </summary>
        public string LocationName { get; set; }

        public double LotId { get; set; }

        /// <summary>
        /// LotCode and Lot both hold a batch number as separate properties; each must be set on its
        /// own.
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// Lpn and LPN differ only in letter case and are two separate properties; setting one
        /// leaves the other unchanged.
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 容器号（接口字段名）
        /// </summary>
        public string LPN { get; set; }

        public string ItemExtProp { get; set; }

        public string ItemExtPropName { get; set; }

        /// <summary>
        /// Qty, AvailableQty and AllottedQty are plain copies, and nothing in this class checks
        /// them against each other.
        /// </summary>
        public decimal Qty { get; set; }

        public decimal AvailableQty { get; set; }

        /// <summary>
        /// 已分配数量
        /// </summary>
        public decimal AllottedQty { get; set; }

        public string StorerCode { get; set; }

        public string ProjectNo { get; set; }

        public string TaskNo { get; set; }

        /// <summary>
        /// 库存状态（显示名）
        /// </summary>
        public string OnhandState { get; set; }
    }
}
