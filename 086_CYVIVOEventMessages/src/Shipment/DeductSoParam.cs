namespace CYVIVO.EventMessages.Shipment
{
    /// <summary>
    /// Carries one deduction of shipped quantity against a delivery-notice line. DetailId is used
    /// as the source id of the stock ledger entry, so it must point at the outbound detail, not the
    /// bill.
    /// </summary>
    public class DeductSoParam
    {
        /// <summary>
        /// 发货通知单行id
        /// </summary>
        public double RecordId { get; set; }

        /// <summary>
        /// 出库单号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 出库单Id
        /// </summary>
        public double BillId { get; set; }

        /// <summary>
        /// 出库单明细Id，
        /// 用于库存流水的源头id
        /// </summary>
        public double DetailId { get; set; }

        /// <summary>
        /// 扣减出库数的物料id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 扣减出库数的物料code
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 扣减出库数的数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 仓库id
        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// 仓位id
        /// </summary>
        public double LocationId { get; set; }
    }
}
