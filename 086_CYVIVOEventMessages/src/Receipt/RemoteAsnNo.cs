using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.Receipt
{
    /// <summary>
    /// 回传给MES的收货ASN单号集合
    /// </summary>
    [Serializable]
    public class RemoteAsnNo
    {
        /// <summary>
        /// ASN单号列表
        /// </summary>
        public List<RemoteAsn> AsnNoList { get; set; }
    }

    /// <summary>
    /// 回传给MES的一张收货ASN
    /// </summary>
    [Serializable]
    public class RemoteAsn
    {
        /// <summary>
        /// ASN单号
        /// </summary>
        public string AsnNo { get; set; }

        /// <summary>
        /// 需求Id
        /// </summary>
        public double RequireId { get; set; }
    }
}
