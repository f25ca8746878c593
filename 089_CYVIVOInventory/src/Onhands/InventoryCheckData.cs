using System.Collections.Generic;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// One row per item and lot in the stock check result, with the per-warehouse breakdown held in
    /// WhDatas. Unlike LotLpnOnhandQueryData it carries no quantity of its own; totals come only
    /// from the warehouse entries, so a null or empty WhDatas means no per-warehouse figures were
    /// loaded.
    /// </summary>
    public class InventoryCheckData
    {
        /// <summary>
        /// 商品代码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 商品类型
        /// </summary>
        public string ProductType { get; set; }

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
        /// 批次
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// SAP批号
        /// </summary>
        public string SapLot { get; set; }

        /// <summary>
        /// 加载所有的仓库的数量统计
        /// </summary>
        public List<InventoryCheckWhData> WhDatas { get; set; }
    }
}
