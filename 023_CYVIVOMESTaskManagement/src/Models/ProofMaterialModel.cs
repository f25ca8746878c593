using System;

namespace CYVIVO.MES.TaskManagement.Models
{
    /// <summary>
    /// 原材料信息（含默认的原材料参数）
    /// </summary>
    [Serializable]
    public class ProofMaterialModel
    {
        /// <summary>
        /// Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 原材料Id
        /// </summary>
        public double MaterialId { get; set; }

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
        public string ItemSpecificationModel { get; set; }

        /// <summary>
        /// 长度
        /// </summary>
        public decimal ItemLength { get; set; }

        /// <summary>
        /// 密度
        /// </summary>
        public decimal ItemDensity { get; set; }

        /// <summary>
        /// 直径
        /// </summary>
        public decimal ItemDiameter { get; set; }

        /// <summary>
        /// 覆盖料尾
        /// </summary>
        public decimal? CoverItemTail { get; set; }

        /// <summary>
        /// 不覆盖料尾
        /// </summary>
        public decimal? NonCoverItemTail { get; set; }

        /// <summary>
        /// 默认系数
        /// </summary>
        public decimal? DefaultAllowRate { get; set; }

        /// <summary>
        /// 料头
        /// </summary>
        public decimal? ItemHead { get; set; }

        /// <summary>
        /// 基准尺寸
        /// </summary>
        public decimal? DatumSize { get; set; }

        /// <summary>
        /// 工艺头
        /// </summary>
        public decimal? CraftHead { get; set; }

        /// <summary>
        /// 是否有导向
        /// </summary>
        public bool HaveGuide { get; set; }

        /// <summary>
        /// 刀厚
        /// </summary>
        public decimal? KnifeThick { get; set; }
    }
}
