using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Transactions;

namespace CYVIVO.MES.FailProcess
{
    /// <summary>
    /// 库存事务类型简码（不合格处理统计库存调拨用）
    /// </summary>
    public static class InternalBillTransactionType
    {
        /// <summary>
        /// 库存调拨
        /// </summary>
        public const TransactionType IVTransfer = TransactionType.Transfer;
    }

    /// <summary>
    /// 库存事务单据类型简码（不合格处理统计库存调拨用）
    /// </summary>
    public static class InvOrderType
    {
        /// <summary>
        /// 库存调拨
        /// </summary>
        public const OrderType IVTransfer = OrderType.InventoryAllocateTransfer;
    }
}
