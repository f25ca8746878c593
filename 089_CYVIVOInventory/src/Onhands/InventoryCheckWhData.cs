using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// Per-warehouse line under InventoryCheckData.WhDatas. VolumeQty and Qty are strings, so any
    /// arithmetic on them needs parsing first.
    /// </summary>
    public class InventoryCheckWhData
    {
        /// <summary>
        /// 仓库
        /// </summary>
        public string Warehouse { get; set; }

        /// <summary>
        /// 储位
        /// </summary>
        public string StorageLocation { get; set; }

        /// <summary>
        /// 卷数
        /// </summary>
        public string VolumeQty { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public string Qty { get; set; }
    }
}
