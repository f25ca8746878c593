namespace CYVIVO.EventMessages.Shipment
{
    /// <summary>
    /// Result of one material issue record, keyed by lot, item and record id. IssueQty is the
    /// quantity issued out for picking.
    /// </summary>
    public class FeedRecordReturn
    {
        /// <summary>
        /// lot
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// 发料物料
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 发料记录单号
        /// </summary>
        public double RecordId { get; set; }

        /// <summary>
        /// 领料出库数量
        /// </summary>
        public decimal IssueQty { get; set; }
    }

}
