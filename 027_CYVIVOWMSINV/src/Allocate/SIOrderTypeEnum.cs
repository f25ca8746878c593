using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 调拨单单据类型简码（调入库存分析用）
    /// </summary>
    public static class SIOrderTypeEnum
    {
        /// <summary>
        /// 直接调拨
        /// </summary>
        public const OrderType ADJ = OrderType.InventoryAllocateTransfer;

        /// <summary>
        /// 调入
        /// </summary>
        public const OrderType MIN = OrderType.InventoryAllocateIn;
    }
}
