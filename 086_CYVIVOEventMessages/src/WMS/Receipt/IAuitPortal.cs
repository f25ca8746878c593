using System.Collections.Generic;

namespace CYVIVO.EventMessages.WMS.Receipt
{
    /// <summary>
    /// 门户审核ASN 接口
    /// </summary>
    public interface IAuitPortal
    {
        /// <summary>
        /// 门户审核ASN
        /// </summary>
        /// <param name="AsnNos">ASN单号</param>
        void AuitPortal(List<string> AsnNos);
    }
}
