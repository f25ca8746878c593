using System;

namespace CYVIVO.EventMessages.Sap
{
    /// <summary>
    /// EventType 1 is D-ASN and 2 is P-ASN. SaleRetDeliveryNo may arrive from SAP when the factory
    /// receives the return.
    /// </summary>
    [Serializable]
    public class SaleRetAsnEvent
    {
        /// <summary>
        /// 退货入库单Id
        /// </summary>
        public double SaleRetAsnId { get; set; }

        /// <summary>
        /// 退货交货单Id
        /// </summary>
        public double SaleRetDeliveryId { get; set; }

        /// <summary>
        /// 退货交货单No，如果是工厂接收退货，sap会回传单号
        /// </summary>
        public string SaleRetDeliveryNo { get; set; }

        /// <summary>
        /// 推送类型：1：D-ASN；2：P-ASN
        /// </summary>
        public int EventType { get; set; }

        /// <summary>
        /// 过账时间
        /// </summary>
        public DateTime PostingDate { get; set; }

        public int ResourceType { get; set; }
    }
}
