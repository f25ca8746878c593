using System;

namespace CYVIVO.WMS.Interfaces.Datas
{
    /// <summary>
    /// 下级（子箱）标签信息
    /// </summary>
    [Serializable]
    public class LowerPackingLabelData
    {
        /// <summary>
        /// 标签Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 标签号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 装箱类型
        /// </summary>
        public string PackingTypeName { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnitName { get; set; }
    }
}
