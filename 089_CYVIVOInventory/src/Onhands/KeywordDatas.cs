namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 库存查询的关键字条件（手持端传入），为空的条件不过滤
    /// </summary>
    public class KeywordDatas
    {
        /// <summary>
        /// 库位编码或名称
        /// </summary>
        public string LocationCode { get; set; }

        /// <summary>
        /// LPN
        /// </summary>
        public string LpnCode { get; set; }

        /// <summary>
        /// 货主编码
        /// </summary>
        public string StorerCode { get; set; }

        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { get; set; }

        /// <summary>
        /// 物料编码或名称
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// 库存状态（OnhandState 的值）
        /// </summary>
        public int? OnhandState { get; set; }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 数量类型（QtyType 的值）
        /// </summary>
        public int QtyType { get; set; }
    }
}
