/*
 * Holds one BOM line used when demand analysis computes material requirements: a parent item, one
 * component material, the quantity per unit, and an LLC level.
 */
namespace CYVIVO.APS.MRP.DemandAnalysis
{
    /// <summary>
    /// Bom模型，用于需求分析计算物料需求时
    /// </summary>
    public class BaseBom
    {
        /// <summary>
        /// BOM编码
        /// </summary>
        public string BomCode { get; set; }

        public string ItemId { get; set; }

        public string ItemCode { get; set; }

        public string MaterialId { get; set; }

        public string MaterialCode { get; set; }

        /// <summary>
        /// 单位用量
        /// </summary>
        public decimal UnitQty { get; set; }

        public int LLC { get; set; }
    }
}
