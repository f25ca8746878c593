using System.Collections.Generic;

namespace CYVIVO.WMS.Interfaces.Datas
{
    /// <summary>
    /// Query result for a packing label. lowerLabelData starts null, and its name begins with a
    /// lowercase letter, so serializers that keep names as written will expose that casing.
    /// </summary>
    public class PackingLabelQueryData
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
        /// 物料Id
        /// </summary>
        public double? ItemId { get; set; }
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
        /// 装箱规则
        /// </summary>
        public double? ItemPackageRuleId { get; set; }
        /// <summary>
        /// PackageQty and Qty have no summary; both are non-nullable and default to 0.
        /// </summary>
        public decimal PackageQty { get; set; }
        public decimal Qty { get; set; }
        /// <summary>
        /// 装箱类型Id
        /// </summary>
        public double? PackingTypeId { get; set; }
        /// <summary>
        ///  装箱类型名称
        /// </summary>
        public string PackingTypeName { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnitName { get; set; }
        /// <summary>
        /// 外箱号
        /// </summary>
        public string PackageNo { get; set; }
        /// <summary>
        /// 子箱号
        /// </summary>
        public List<LowerPackingLabelData> lowerLabelData { get; set; }
    }
}
