using System;

namespace CYVIVO.WMS.Labels
{
    /// <summary>
    /// 包装标签数据（含物料、单位、包装类型信息）
    /// </summary>
    [Serializable]
    public class LabelEagerData : LabelBaseDataExt
    {
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnitName { get; set; }
        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpecificationModel { get; set; }
        /// <summary>
        /// 包装类型
        /// </summary>
        public string PackingTypeName { get; set; }
        /// <summary>
        /// 物料负责人
        /// </summary>
        public string ItemManager { get; set; }
        /// <summary>
        /// LPN
        /// </summary>
        public string Lpn { get; set; }
        /// <summary>
        /// 是否序列号管理
        /// </summary>
        public bool IsSerialNumber { get; set; }
        /// <summary>
        /// 物料主单位Id
        /// </summary>
        public double ItemPrimaryUnitId { get; set; }
        /// <summary>
        /// 库存Id
        /// </summary>
        public double LotLpnOnhandId { get; set; }
        /// <summary>
        /// 标签类型
        /// </summary>
        public int LabelType { get; set; }
    }
}
