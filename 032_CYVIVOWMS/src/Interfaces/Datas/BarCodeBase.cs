using System;

namespace CYVIVO.WMS.Interfaces.Datas
{
    /// <summary>
    /// 条码基本信息：标签号、物料、单位与数量
    /// </summary>
    [Serializable]
    public class BarCodeBase
    {
        /// <summary>
        /// 标签号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpec { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnitName { get; set; }

        /// <summary>
        /// 装箱类型
        /// </summary>
        public string PackingTypeName { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
    }
}
