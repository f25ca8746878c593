using System.Collections.Generic;

namespace CYVIVO.WMS.Interfaces.Datas
{
    /// <summary>
    /// Request for submitting a packing operation. NoList has no initializer, so it is null unless
    /// the caller sets it.
    /// </summary>
    public class SubmitPackingLabelData
    {
        /// <summary>
        /// 外箱号
        /// </summary>
        public string PackageNo { get; set; }
        /// <summary>
        /// 子箱号
        /// </summary>
        public string InPackageNo { get; set; }
        /// <summary>
        /// 新标签号
        /// </summary>
        public string NewLabelNo { get; set; }
        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }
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
        /// 标签列表
        /// </summary>
        public List<string> NoList { get; set; }
        /// <summary>
        /// 是否强制顺序号
        /// </summary>
        public bool IsSequence { get; set; }
        /// <summary>
        /// 序列号状态
        /// </summary>
        public string SnState { get; set; }
        /// <summary>
        /// 是否自动拆包
        /// </summary>
        public bool IsAutoUnPack { get; set; }
    }
}
