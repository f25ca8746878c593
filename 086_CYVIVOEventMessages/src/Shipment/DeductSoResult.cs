/*
 * Carries one row of a stock deduction result, with one row per lot.
 * IShippingOrder.DeductInvTransation returns a list of these rows, and each row is tied back to
 * its request through FeedRecordId and BillDetailId.
 */
using System;

namespace CYVIVO.EventMessages.Shipment
{
    /// <summary>
    /// 扣料结果：一行对应一个批次的库存扣减
    /// </summary>
    [Serializable]
    public class DeductSoResult
    {
        /// <summary>扣料(记账)日期</summary>
        public DateTime CostDate { get; set; }

        public double ItemId { get; set; }

        /// <summary>投料记录Id（来自 DeductSoParam.RecordId）</summary>
        public double FeedRecordId { get; set; }

        /// <summary>单据明细Id（来自 DeductSoParam.DetailId）</summary>
        public double BillDetailId { get; set; }

        public string LotCode { get; set; }

        public decimal TransQty { get; set; }

        /// <summary>事务小类Id（未指定为空）</summary>
        public double? TransactionId { get; set; }
    }
}
