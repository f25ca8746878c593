using CYVIVO.Inventory.Onhands;
using System.Collections.Generic;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// Onhand row for the move and allocate screens; Lot is a list that starts empty.
    /// </summary>
    public class InvMoveAndAllocateData:InventoryData
    {
        /// <summary>
        /// 搬移状态
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// 是否序列号
        /// </summary>
        public bool IsSerialNumber { get; set; }

        /// <summary>
        /// 是否有储位
        /// </summary>
        public bool IsLocation { get; set; }
        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ExtensionProperty { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public List<string> Lot { get; set; } = new List<string>();

    }
}
