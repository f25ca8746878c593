using System;
using System.Collections.Generic;

namespace CYVIVO.LES.Interfaces.Datas
{
    /// <summary>
    /// 退料标签数据
    /// </summary>
    [Serializable]
    public class ReturnSnData
    {
        /// <summary>
        /// 标签号
        /// </summary>
        public string Sn { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 来源库位Id
        /// </summary>
        public double? SourceStorageLocationId { get; set; }
        /// <summary>
        /// 来源仓库编码
        /// </summary>
        public string SourceWarehouseCode { get; set; }
        /// <summary>
        /// 来源仓库Id
        /// </summary>
        public double? SourceWarehouseId { get; set; }
        /// <summary>
        /// 是否不良
        /// </summary>
        public bool IsFail { get; set; }
        /// <summary>
        /// 工单号
        /// </summary>
        public string WoNo { get; set; }
        /// <summary>
        /// 工单Id
        /// </summary>
        public double? WoId { get; set; }
        /// <summary>
        /// 车间Id
        /// </summary>
        public double? WorkShopId { get; set; }
    }
}
