namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 库存查询参数（公共部分）
    /// </summary>
    public class OnhandQueryDataBase
    {
        /// <summary>
        /// 仓库Id
        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// LPN
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { get; set; }

        /// <summary>
        /// 任务号
        /// </summary>
        public string TaskNo { get; set; }

        /// <summary>
        /// 货主编码
        /// </summary>
        public string StorerCode { get; set; }

        /// <summary>
        /// 库位编码
        /// </summary>
        public string StorageLocationCode { get; set; }

        /// <summary>
        /// 数量（可用量不少于此数）
        /// </summary>
        public decimal Qty { get; set; }
    }
}
