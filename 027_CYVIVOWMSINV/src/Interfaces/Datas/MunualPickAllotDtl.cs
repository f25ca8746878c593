namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// 库存手工拣货/手工分配需求物品信息
    /// </summary>
    public class MunualPickAllotDtl
    {
        /// <summary>
        /// 明细ID
        /// </summary>
        public double DetailId { get; set; }
        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo { get; set; }
        /// <summary>
        /// 需求请求ID
        /// </summary>
        public double? RequirementId { get; set; }
        /// <summary>
        /// 物品ID
        /// </summary>
        public double ItemId { get; set; }
        /// <summary>
        /// 物品编码
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 物品名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 物品单位名称
        /// </summary>
        public string ItemUnitName { get; set; }
        /// <summary>
        /// 余量
        /// </summary>
        public decimal RidCount { get; set; }
        /// <summary>
        /// 分配数量/最新选择
        /// </summary>
        public decimal AssignQty { get; set; }
        /// <summary>
        /// 物品最小操作量
        /// </summary>
        public decimal MinPartition { get; set; }
        /// <summary>
        /// 物品负责人名称
        /// </summary>
        public string ItemManagerName { get; set; }
        /// <summary>
        /// 物品规格型号
        /// </summary>
        public string ItemSpecificationModel { get; set; }
    }
}
