using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Interfaces.Datas
{
    /// <summary>
    /// Inner box level data used by merge, holding a can-pack quantity and a packed quantity.
    /// </summary>
    public class PackageLevelData
    {
        /// <summary>
        /// 真正装箱号
        /// </summary>
        public string PackageNo { get; set; }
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
        /// 装箱规则Id
        /// </summary>
        public double ItemPackageRuleId { get; set; }
        /// <summary>
        /// 装箱类型Id
        /// </summary>
        public double PackingTypeId { get; set; }
        /// <summary>
        /// 装箱类型名称
        /// </summary>
        public string PackingTypeName { get; set; }
        /// <summary>
        /// 批次
        /// </summary>
        public string Lot { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal CanQty { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal PackQty { get; set; }
        /// <summary>
        /// 单位名称
        /// </summary>
        public string ItemUnitName { get; set; }
        /// <summary>
        /// 是否强制顺序号
        /// </summary>
        public bool IsSequence { get; set; }
        /// <summary>
        /// 序列号状态
        /// </summary>
        public string SnState { get; set; }
        /// <summary>
        /// 序列号
        /// </summary>
        public SnOnhandData SnOnhandData { get; set; } = new SnOnhandData();
    }
}
