using System;

namespace CYVIVO.EventMessages.Sap
{
    /// <summary>
    /// EventType must be 1 to push D-ASN after picking, or 2 to push P-ASN when the outbound bill
    /// is posted.
    /// </summary>
    [Serializable]
    public class DeliveryNoteEvent
    {
        /// <summary>
        /// 发货单号
        /// </summary>
        public string DeliveryNoteNo { get; set; }

        /// <summary>
        /// 推送类型：发货单ASN必填
        /// 1：拣货完成推送D-ASN
        /// 2：出货单过账推送P-ASN
        /// </summary>
        public int EventType { get; set; }

        /// <summary>
        /// 过账时间
        /// </summary>
        public DateTime? postingDate { get; set; }
    }
}
