namespace CYVIVO.EventMessages.WMS.Inv
{
    /// <summary>
    /// 库存调拨数据
    /// </summary>
    public class InventoryAllocateData
    {
        /// <summary>
        /// 库存调拨Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 仓库名
        /// </summary>
        public string WarehouseName { get; set; }

        /// <summary>
        /// 交易类别
        /// </summary>
        public string TransactionName { get; set; }
    }
}
