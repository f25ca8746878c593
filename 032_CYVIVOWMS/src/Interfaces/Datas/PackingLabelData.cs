using CYVIVO.WMS.Common;
using System;

namespace CYVIVO.WMS.Interfaces.Datas
{
    /// <summary>
    /// Label details for the packing screen. SnOnhandData starts as an empty object, so readers get
    /// an empty object rather than null, while PackageNoData has no initializer and may be null.
    /// </summary>
    public class PackingLabelData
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
        /// 托盘信息
        /// </summary>
        public PackageNoData PackageNoData { get; set; }
        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }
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
        /// 物料拓展属性
        /// </summary>
        public string ItemExtProp { get; set; }
        /// <summary>
        /// 物料拓展属性
        /// </summary>
        public string ItemExtPropName { get; set; }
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
        /// 客户ID
        /// </summary>
        public double? CustomerId { get; set; }
        /// <summary>
        /// 供应商ID
        /// </summary>
        public double? SupplierId { get; set; }
        /// <summary>
        /// 序列号信息
        /// </summary>
        public SnOnhandData SnOnhandData { get; set; }=new SnOnhandData();
    }
   
}
