using System;
using System.Collections.Generic;

using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Interfaces.Datas
{
    /// <summary>
    /// Inner box data for mixed packing. ItemId, ItemPackageRuleId and PackingTypeId are nullable,
    /// and SnOnhandData has no initializer, so it may be null.
    /// </summary>
    public class MixPackageNoData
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
        public Double? ItemId { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 装箱规则Id
        /// </summary>
        public double? ItemPackageRuleId { get; set; }
        /// <summary>
        /// 装箱类型Id
        /// </summary>
        public double? PackingTypeId { get; set; }
        /// <summary>
        /// 物料拓展属性
        /// </summary>
        public string ItemExtProp { get; set; }
        /// <summary>
        /// 标签序列号
        /// </summary>
        public SnByOnhandData SnOnhandData { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo { get; set; }        
        /// <summary>
        /// IsSerialNumber and SerialModel have no summary; SerialModel is nullable, so it can be
        /// unset.
        /// </summary>
        public bool IsSerialNumber { get; set; }        
        public int? SerialModel { get; set; }        
        /// <summary>
        /// 托盘状态
        /// </summary>
        public PackageState PackageState { get; set; }
        /// <summary>
        /// Labels starts empty, never null, unless a caller sets it to null.
        /// </summary>
        public List<MixLabelData> Labels { get; set; } = new List<MixLabelData>();
    }

    /// <summary>
    /// Adds item, lot, unit and rule details to the mixed inner box data.
    /// </summary>
    [Serializable]
    public class MixInPackageNoData : MixPackageNoData
    {
        /// <summary>
        /// 批次
        /// </summary>
        public string Lot { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 装箱类型名称
        /// </summary>
        public string PackingTypeName { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnitName { get; set; }

        /// <summary>
        /// 装箱规则详情
        /// </summary>
        public List<ItemPkgRuleDtlData> ItemPkgRulDtls { get; set; } = new List<ItemPkgRuleDtlData>();
    }
    /// <summary>
    /// Adds the lowest level count and the quantity actually packed.
    /// </summary>
    [Serializable]
    public class MixOutPackageNoData : MixInPackageNoData
    {
        /// <summary>
        /// 最低层级
        /// </summary>
        public int LowLevelCount { get; set; }
        /// <summary>
        /// 实装数量
        /// </summary>
        public decimal LowLevelQty { get; set; }
    }

    /// <summary>
    /// 混装提交缓存数据
    /// </summary>
    [Serializable]
    public class MixPackageSubmitData
    {
        /// <summary>
        /// 外箱号
        /// </summary>
        public string OutNo { get; set; }
        /// <summary>
        /// 是否自动拆箱
        /// </summary>
        public bool IsAutoUnPack { get; set; }
        /// <summary>
        /// 是否允许混装
        /// </summary>
        public bool IsMixedItem { get; set; }
        /// <summary>
        /// 子箱号对象集合
        /// </summary>
        public List<MixPackageNoData> InNoList { get; set; }=new List<MixPackageNoData>();
    }
}
