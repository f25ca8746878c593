using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 按单收货后的消息队列消息
    /// </summary>
    [Serializable]
    public class AsnCollectedMessage
    {
        /// <summary>
        /// 库存组织
        /// </summary>
        public int? InvOrg { get; set; }

        /// <summary>
        /// ASN单号
        /// </summary>
        public string AsnNo { get; set; }

        /// <summary>
        /// 收货标签的包装号
        /// </summary>
        public List<string> ParNos { get; set; }

        /// <summary>
        /// 采购订单Id
        /// </summary>
        public List<double> PoIds { get; set; }

        /// <summary>
        /// 收货的LPN
        /// </summary>
        public List<string> Lpns { get; set; }

        /// <summary>
        /// 是否直接创建检验单
        /// </summary>
        public bool IsIqc { get; set; }

        /// <summary>
        /// 收货的ASN明细Id
        /// </summary>
        public List<double> AsnDetailIds { get; set; }
    }
}
