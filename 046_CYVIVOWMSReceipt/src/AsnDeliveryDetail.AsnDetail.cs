using System.Linq;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnDeliveryDetail
    {
        /// <summary>
        /// 对应的到货明细：同一 ASN 上 DeliveryLineNo 等于本行行号的明细（与 GetAsnDeliveryDetailList 的配对相同）
        /// </summary>
        public AsnDetail AsnDetail => this.Asn?.AsnDetailList.FirstOrDefault(d => d.DeliveryLineNo == this.LineNo);
    }
}
