namespace CYVIVO.Inventory.TransactionProcessing
{
    /// <summary>
    /// 库存交易数据类型（AddAllotInvCollectData 的 type：0 分配）
    /// </summary>
    public enum BaseTransactionDataState
    {
        /// <summary>
        /// 新增（分配）
        /// </summary>
        INSERT = 0,
    }
}
