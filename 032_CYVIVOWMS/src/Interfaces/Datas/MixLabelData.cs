using System;

namespace CYVIVO.WMS.Interfaces.Datas
{
    /// <summary>
    /// Minimal label entry listed inside a mixed box.
    /// </summary>
    [Serializable]
    public class MixLabelData
    {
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
    }
}
