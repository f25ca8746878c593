using CYVIVO.WMS.Common;
using System;

namespace CYVIVO.WMS.Interfaces.Datas
{
    /// <summary>
    /// Label data for a merge. PackageState is nullable here, so "not set" is a distinct value from
    /// the enum default.
    /// </summary>
    public class LabelMergeData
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
        /// 真正装箱号
        /// </summary>
        public string PackageNo { get; set; }
        /// <summary>
        /// 子箱数据
        /// </summary>
        public PackageLevelData PackageLevelData { get; set; }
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
        public decimal Qty { get; set; }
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
        /// 物料拓展属性
        /// </summary>
        public string ItemExtProp { get; set; }
        /// <summary>
        /// 最近收货日期
        /// </summary>
        public DateTime? CollectDate { get; set; }
        /// <summary>
        /// Lot属性1
        /// </summary>
        public DateTime? LotAtt01 { get; set; }
        /// <summary>
        /// Lot属性2
        /// </summary>
        public DateTime? LotAtt02 { get; set; }
        /// <summary>
        /// Lot属性4
        /// </summary>
        public string LotAtt04 { get; set; }
        /// <summary>
        /// Lot属性5
        /// </summary>
        public decimal? LotAtt05 { get; set; }
        /// <summary>
        /// Lot属性6
        /// </summary>
        public string LotAtt06 { get; set; }
        /// <summary>
        /// Lot属性7
        /// </summary>
        public string LotAtt07 { get; set; }
        /// <summary>
        /// Lot属性8
        /// </summary>
        public string LotAtt08 { get; set; }
        /// <summary>
        /// Lot属性9
        /// </summary>
        public string LotAtt09 { get; set; }
        /// <summary>
        /// Lot属性10
        /// </summary>
        public string LotAtt10 { get; set; }
        /// <summary>
        /// Lot属性11
        /// </summary>
        public DateTime? LotAtt11 { get; set; }
        /// <summary>
        /// Lot属性12
        /// </summary>
        public DateTime? LotAtt12 { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo { get; set; }
        
        /// <summary>
        /// 托盘状态
        /// </summary>
        public PackageState? PackageState { get; set; }

        /// <summary>
        /// 标签序列号
        /// </summary>
        public SnOnhandData SnOnhandData { get; set; } = new SnOnhandData();
    }
}
