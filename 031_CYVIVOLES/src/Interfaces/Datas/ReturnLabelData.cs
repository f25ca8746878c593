using System;
using System.Collections.Generic;

namespace CYVIVO.LES.Interfaces.Datas
{
    /// <summary>
    /// 映射完成的退料标签
    /// </summary>
    [Serializable]
    public class ReturnLabelData
    {
        /// <summary>
        /// 标签号
        /// </summary>
        public string Sn { get; set; }
        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }
        /// <summary>
        /// 是否不良
        /// </summary>
        public bool IsFail { get; set; }
        /// <summary>
        /// 库位编码
        /// </summary>
        public string LocationCode { get; set; }
        /// <summary>
        /// 企业(车间)Id
        /// </summary>
        public double? EnterprisesId { get; set; }
        /// <summary>
        /// 备料单Id
        /// </summary>
        public double StockOrderId { get; set; }
        /// <summary>
        /// 备料单号
        /// </summary>
        public string StockOrderNo { get; set; }
        /// <summary>
        /// 备料单明细Id
        /// </summary>
        public double StockOrderDetailId { get; set; }
        /// <summary>
        /// 工单号
        /// </summary>
        public string WoNo { get; set; }
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WoId { get; set; }
    }
}
