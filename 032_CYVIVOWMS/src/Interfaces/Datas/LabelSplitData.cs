using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.Interfaces.Datas
{
    /// <summary>
    /// Split request built on BarCodeBase. SplitRecord and SnOnhandData start as empty objects.
    /// </summary>
    [Serializable]
    public class LabelSplitData: BarCodeBase
    {        
        /// <summary>
        /// 标签Id
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// 装箱规则Id
        /// </summary>
        public double ItemPackageRuleId { get; set; }
        /// <summary>
        /// 装箱类型Id
        /// </summary>
        public double PackingTypeId { get; set; }
        /// <summary>
        /// 批次
        /// </summary>
        public string Lot { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal CanQty { get; set; }
        /// <summary>
        /// 是否强制顺序号
        /// </summary>
        public bool IsSequence { get; set; }
        /// <summary>
        /// 标签数量信息
        /// </summary>
        public List<BarCodeBase>SplitRecord{get;set;}=new List<BarCodeBase>();
        /// <summary>
        /// 序列号信息
        /// </summary>
        public SnOnhandData SnOnhandData { get; set; }=new SnOnhandData();
    }

    /// <summary>
    /// Submitted split with a target label number and quantity for each part. SplitDataList has no
    /// initializer and is null unless it is set.
    /// </summary>
    [Serializable]
    public class SubmitSplitData
    {
        /// <summary>
        /// 标签号
        /// </summary>
        public string LabelNo { get; set; }
        /// <summary>
        /// 数量信息
        /// </summary>
        public List<SplitData> SplitDataList { get; set; }        
    }

    /// <summary>
    /// One part of a split: the label number and its quantity.
    /// </summary>
    [Serializable]
    public class SplitData
    {
        /// <summary>
        /// 标签号
        /// </summary>
        public string No { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 是否子卷
        /// </summary>
        public bool IsSubJoin { get; set; }
        /// <summary>
        /// 实际卷长
        /// </summary>
        public decimal? ActualVolumeLong { get; set; }
        /// <summary>
        /// 实际幅宽
        /// </summary>
        public decimal? ActualWidth { get; set; }
    }

    /// <summary>
    /// A variant of SubmitSplitData that carries only the quantities, with no label numbers.
    /// </summary>
    public class SubmitSplitData2
    {
        /// <summary>
        /// 标签号
        /// </summary>
        public string LabelNo { get; set; }
        /// <summary>
        /// 数量信息
        /// </summary>
        public List<decimal> QtyList { get; set; }
    }
}
