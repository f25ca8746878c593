using System;

namespace CYVIVO.WMS
{
    /// <summary>
    /// Stock quantity and the part of it already taken off shelves, so the remaining amount is Qty
    /// minus OutQty, e.g. 10 and 4 leave 6.
    /// </summary>
    [Serializable]
    public class AllowOutQtyData
    {
        /// <summary>
        /// 库存批次
        /// </summary>
        public double SourceId { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 库存数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 已下架数量
        /// </summary>
        public decimal OutQty { get; set; }
    }
}
