/*
 * Holds the filters an interface caller sends for a stock lookup. Ids are doubles and the other
 * filters are strings: the lot arrives as its code in Lot, and the stock state as a display name
 * rather than an OnhandState value.
 */
using System;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 库存查询参数（接口入参）
    /// </summary>
    [Serializable]
    public class OnhandParam
    {
        public double WarehouseId { get; set; }

        public double ItemId { get; set; }

        public string ItemExtProp { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// 库位Id
        /// </summary>
        public double LocId { get; set; }

        public string Lpn { get; set; }

        /// <summary>
        /// 货主编码
        /// </summary>
        public string StorerCode { get; set; }

        public string ProjectNo { get; set; }

        public string TaskNo { get; set; }

        /// <summary>
        /// 库存状态（显示名）
        /// </summary>
        public string OnhandState { get; set; }
    }
}
