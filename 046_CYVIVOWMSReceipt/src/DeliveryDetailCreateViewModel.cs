/*
 * Carries the entered data for one delivery-detail line: an expected quantity, an LPN and a set of
 * lot attributes. LotAtt01, LotAtt02 and LotAtt12 are nullable dates and LotAtt05 is a nullable
 * decimal.
 */
using System;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 按送货明细创建ASN行的录入数据
    /// </summary>
    [Serializable]
    public class DeliveryDetailCreateViewModel
    {
        /// <summary>预期数量</summary>
        public decimal Qty { get; set; }
        /// <summary>LPN</summary>
        public string Lpn { get; set; }
        /// <summary>生产日期</summary>
        public DateTime? LotAtt01 { get; set; }
        /// <summary>失效日期</summary>
        public DateTime? LotAtt02 { get; set; }
        public string LotAtt04 { get; set; }
        /// <summary>
        /// Nullable, so an absent value stays distinct from zero.
        /// </summary>
        public decimal? LotAtt05 { get; set; }
        public string LotAtt06 { get; set; }
        public string LotAtt07 { get; set; }
        public string LotAtt08 { get; set; }
        public string LotAtt09 { get; set; }
        public string LotAtt10 { get; set; }
        public string LotAtt11 { get; set; }
        public DateTime? LotAtt12 { get; set; }
    }
}
