using CYVIVO.Inventory.Transactions;

namespace CYVIVO.Inventory.TransactionProcessing
{
    /// <summary>
    /// 库存交易类型常量(按交易方向命名,对应 TransactionType)
    /// </summary>
    public static class InvTransactionType
    {
        /// <summary>
        /// 库存调整(增加)
        /// </summary>
        public const TransactionType INVENTORY_ADJUST_POSITIVE = TransactionType.InvAdjust;

        /// <summary>
        /// 入库(增加)
        /// </summary>
        public const TransactionType SHIP_INBOUND_POSITIVE = TransactionType.Inbound;
    }
}
