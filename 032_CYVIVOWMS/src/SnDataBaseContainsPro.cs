namespace CYVIVO.WMS
{
    /// <summary>
    /// 仓位信息
    /// </summary>
    public class SnDataBaseContainsPro : SnDataBase
    {
        /// <summary>
        /// 仓库Id
        /// </summary>
        public double? WarehouseId { get; set; }

        /// <summary>
        /// 具体储位CODE CUS011
        /// </summary>
        public string StorageLocationCode { get; set; }

        /// <summary>
        /// LP号
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 任务编号
        /// </summary>
        public string TaskNo { get; set; }

        /// <summary>
        /// 项目编号
        /// </summary>
        public string ProjectNo { get; set; }

        /// <summary>
        /// 货主编码
        /// </summary>
        public string StorerCode { get; set; }

        /// <summary>
        /// 批次编码
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// 状态
        /// /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// 是否同一ERP储位
        /// /// </summary>
        public bool IsSameErpLoc { get; set; }

        /// <summary>
        /// 库位名称
        /// </summary>
        public string ErpWhName { get; set; }

        /// <summary>
        /// 库位编码
        /// </summary>
        public string ErpWhCode { get; set; }


    }
}
