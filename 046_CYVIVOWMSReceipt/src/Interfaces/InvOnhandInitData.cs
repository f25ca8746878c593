using System;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 库存初始化数据
    /// </summary>
    [Serializable]
    public class InvOnhandInitData
    {
        /// <summary>
        /// 库存初始化Id
        /// </summary>
        public double OnhandInitId { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnitName { get; set; }

        /// <summary>
        /// 库位编码
        /// </summary>
        public string LocCode { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// LPN
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 是否已初始化
        /// </summary>
        public bool IsInit { get; set; }
    }
}
