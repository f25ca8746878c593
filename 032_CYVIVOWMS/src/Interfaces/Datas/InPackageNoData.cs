using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.Interfaces.Datas
{
    /// <summary>
    /// Inner box data for packing. ItemPkgRulDtls and SnOnhandData start non-null, so callers can
    /// add to them without creating them first.
    /// </summary>
    public class InPackageNoData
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
        /// 单位
        /// </summary>
        public string ItemUnitName { get; set; }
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
        public string LotAtt11 { get; set; }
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
        public PackageState PackageState { get; set; }
        /// <summary>
        /// 装箱规则详情
        /// </summary>
        public List<ItemPkgRuleDtlData> ItemPkgRulDtls { get; set; } = new List<ItemPkgRuleDtlData>();
        /// <summary>
        /// 标签序列号
        /// </summary>
        public SnByOnhandData SnOnhandData { get; set; } = new SnByOnhandData();
    }
}
