using System;

namespace CYVIVO.ServiceBus.Message
{
    /// <summary>
    /// 入库单入库事件消息
    /// </summary>
    [Serializable]
    public class AsnInStorageEvent
    {
        /// <summary>入库的ASN单</summary>
        public InStoreAsn Asn { get; set; }
    }

    /// <summary>
    /// 入库事件中的ASN单
    /// </summary>
    [Serializable]
    public class InStoreAsn
    {
        /// <summary>ASN单Id</summary>
        public double Id { get; set; }
    }
}
