using System;

namespace CYVIVO.EventMessages.QMS.ItemInspections
{
    /// <summary>
    /// 物料检验标准详情信息
    /// </summary>
    [Serializable]
    public class InspectionStandardDetailInfo
    {
        /// <summary>
        /// 草丝系列
        /// </summary>
        public string GrassSilkSeries { get; set; }

        /// <summary>
        /// 重量(文本)
        /// </summary>
        public string WeightText { get; set; }

        /// <summary>
        /// 簇数(量化)
        /// </summary>
        public decimal? RootQty { get; set; }

        /// <summary>
        /// 颜色
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// 网格宽
        /// </summary>
        public string MeshWidth { get; set; }

        /// <summary>
        /// 网格厚
        /// </summary>
        public string MeshThickness { get; set; }
        /// <summary>
        /// 网格长
        /// </summary>
        public string MeshLength { get; set; }
        /// <summary>
        /// 失活范围
        /// </summary>
        public decimal? StandardRange { get; set; }
    }
}
