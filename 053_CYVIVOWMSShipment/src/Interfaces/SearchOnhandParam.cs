using System;
using CYVIVO.Inventory.Onhands;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// Filter for searching stock records that can replace an assignment. AssignOnhandId names the
    /// current assignment. Numeric ids default to 0 when not set, so a zero here cannot be told
    /// apart from a value that was sent.
    /// </summary>
    [Serializable]
    public class SearchOnhandParam
    {
        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 仓库Id
        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// 库位Id
        /// </summary>
        public double StorageLocationId { get; set; }

        /// <summary>
        /// Lpn
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 分配库存Id
        /// </summary>
        public double AssignOnhandId { get; set; }

        /// <summary>
        /// 货主编码
        /// </summary>
        public string StorerCode { get; set; }
    }
}
