using System;

namespace CYVIVO.EventMessages.Receipt
{
    /// <summary>
    /// 收货后回传MES的序列号信息
    /// </summary>
    [Serializable]
    public class UpdateMesSnInfo
    {
        /// <summary>
        /// 需求单号
        /// </summary>
        public string RequireNo { get; set; }

        /// <summary>
        /// 需求Id
        /// </summary>
        public double? RequireId { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
    }
}
