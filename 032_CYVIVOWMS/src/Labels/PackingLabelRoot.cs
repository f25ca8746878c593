using System;

namespace CYVIVO.WMS.Labels
{
    /// <summary>
    /// 标签与其顶级包装标签的对应
    /// </summary>
    [Serializable]
    public class PackingLabelRoot
    {
        /// <summary>
        /// 顶级标签Id
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// 顶级标签编码
        /// </summary>
        public string No { get; set; }
        /// <summary>
        /// 父级包装编码
        /// </summary>
        public string PackageNo { get; set; }
        /// <summary>
        /// 顶级标签数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 最低级标签编码
        /// </summary>
        public string LowestNo { get; set; }
        /// <summary>
        /// 最低级标签数量
        /// </summary>
        public decimal LowestQty { get; set; }
    }
}
