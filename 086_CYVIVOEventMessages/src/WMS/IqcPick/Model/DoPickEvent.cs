using System;
using System.Collections.Generic;
using CYVIVO.IQC.IqcPickBills;

namespace CYVIVO.EventMessages.WMS.IqcPick.Model
{
    /// <summary>
    /// 来料挑选结果：挑选单完成（或停止挑选）后交给仓储，按报检单回写合格/不合格数量与不合格 SN
    /// </summary>
    [Serializable]
    public class DoPickEvent
    {
        /// <summary>
        /// 挑选单号
        /// </summary>
        public string IqcPickBillNo { get; set; }

        /// <summary>
        /// 送检单号
        /// </summary>
        public string SourceIqcBillNo { get; set; }

        /// <summary>
        /// ASN 单号
        /// </summary>
        public string AsnNo { get; set; }

        /// <summary>
        /// 挑选数量
        /// </summary>
        public decimal PickQty { get; set; }

        /// <summary>
        /// 合格数量
        /// </summary>
        public decimal PassQty { get; set; }

        /// <summary>
        /// 不合格数量
        /// </summary>
        public decimal FailQty { get; set; }

        /// <summary>
        /// 报检单据Id
        /// </summary>
        public double? InspectionId { get; set; }

        /// <summary>
        /// 不合格 SN
        /// </summary>
        public List<string> FailSNList { get; set; } = new List<string>();

        /// <summary>
        /// 挑选状态
        /// </summary>
        public PickStatus PickStatus { get; set; }
    }
}
