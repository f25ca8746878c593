namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// 库存手工拣货/手工分配需求信息
    /// </summary>
    public class MunualPickAllotRequire
    {
        /// <summary>
        /// 需求请求ID
        /// </summary>
        public double RequirementId { get; set; }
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
        /// 物品扩展属性
        /// </summary>
        public string ItemExtProp { get; set; }
        /// <summary>
        /// 物品扩展属性名称
        /// </summary>
        public string ItemExtPropName { get; set; }
        /// <summary>
        /// 需求数量
        /// </summary>
        public decimal RequireQty { get; set; }
        /// <summary>
        /// 拣货数量
        /// </summary>
        public decimal PickingQty { get; set; }
        /// <summary>
        /// 是否需要序列号拣货
        /// </summary>
        public bool IsSerialNumber { get; set; }
        /// <summary>
        /// 是否有储位
        /// </summary>
        public bool IsLocation { get; set; }
        /// <summary>
        /// 已分配储位编码
        /// </summary>
        public string AssignLocCode { get; set; }
        /// <summary>
        /// 已分配数量
        /// </summary>
        public decimal AssignQty { get; set; }
        /// <summary>
        /// 已分配卡板编码
        /// </summary>
        public string AssignPackageNo { get; set; }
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
