using System;

namespace CYVIVO.Packages.ItemLabels.Datas
{
    /// <summary>
    /// 物料标签基础数据：标签号、所在包装号与数量
    /// </summary>
    [Serializable]
    public class ItemLabelData
    {
        /// <summary>
        /// 标签号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 所在包装号
        /// </summary>
        public string PackageNo { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
    }
}
