using System;

namespace CYVIVO.MES.TaskManagement.Models
{
    /// <summary>
    /// 打样原材料（选择的原材料及其工艺参数）
    /// </summary>
    [Serializable]
    public class ProofItemModel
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
        /// 产品长度
        /// </summary>
        public decimal ProductLength { get; set; }

        /// <summary>
        /// 刀厚
        /// </summary>
        public decimal? KnifeThick { get; set; }

        /// <summary>
        /// 工艺头
        /// </summary>
        public decimal? CraftHead { get; set; }

        /// <summary>
        /// 是否有导向
        /// </summary>
        public bool HaveGuide { get; set; }

        /// <summary>
        /// 料头
        /// </summary>
        public decimal ItemHead { get; set; }

        /// <summary>
        /// 料尾
        /// </summary>
        public decimal ItemTail { get; set; }

        /// <summary>
        /// 基准尺寸
        /// </summary>
        public decimal DatumSize { get; set; }

        /// <summary>
        /// 默认系数
        /// </summary>
        public decimal DefaultAllowRate { get; set; }
    }
}
