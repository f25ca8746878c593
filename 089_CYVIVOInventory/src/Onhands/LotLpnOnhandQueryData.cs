using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 批次LPN库存查询统计类
    /// </summary>
    public class LotLpnOnhandQueryData
    {
        /// <summary>
        /// 仓库
        /// </summary>
        public string Warehouse { get; set; }

        /// <summary>
        /// 储位
        /// </summary>
        public string StorageLocation { get; set; }

        /// <summary>
        /// 商品代码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 卷号
        /// </summary>
        public string VolumeNo { get; set; }

        /// <summary>
        /// 卷号简写
        /// </summary>
        public string VolumeNoSortie { get; set; }

        /// <summary>
        /// 生产批号
        /// </summary>
        public string ProductBatch { get; set; }

        /// <summary>
        /// 色母批号
        /// </summary>
        public string ColorMasterBatch { get; set; }

        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { get; set; }

        /// <summary>
        /// 任务号
        /// </summary>
        public string TaskNo { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// DOC批号
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// SAP批号
        /// </summary>
        public string SapLot { get; set; }


        /// <summary>
        /// 库存状态
        /// </summary>
        public string OnhandState { get; set; }

        /// <summary>
        /// 所有储位列表
        /// </summary>
        public string AllStorageLocation { get; set; }

        /// <summary>
        /// 仓库Id
        /// </summary>
        public double? WarehouseId { get; set; }
    }
}
