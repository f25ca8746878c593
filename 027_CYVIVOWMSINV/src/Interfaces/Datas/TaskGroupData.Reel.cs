using System.Collections.Generic;
using CYVIVO.Inventory.Task;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// 按ReelId盘点的任务组数据：组的库位、盘点单、领取人、状态与组下的任务
    /// </summary>
    public partial class TaskGroupData
    {
        /// <summary>
        /// 库位Id
        /// </summary>
        public double? StorageLocationId { get; set; }
        /// <summary>
        /// 任务组的库位
        /// </summary>
        public string TaskGroupByLocations { get; set; }
        /// <summary>
        /// 任务单号（任务组的单据号）
        /// </summary>
        public string TaskBillNo { get; set; }
        /// <summary>
        /// 盘点单Id
        /// </summary>
        public long BillId { get; set; }
        /// <summary>
        /// 盘点单号
        /// </summary>
        public string StockBillNo { get; set; }
        /// <summary>
        /// 任务数
        /// </summary>
        public int Count { get; set; }
        /// <summary>
        /// 领取人
        /// </summary>
        public string ClaimByName { get; set; }
        /// <summary>
        /// 领取人Id
        /// </summary>
        public long ClaimBy { get; set; }
        /// <summary>
        /// 组下的任务
        /// </summary>
        public List<TaskData> Tasks { get; set; }
        /// <summary>
        /// 任务组状态（组下任务最靠前的状态）
        /// </summary>
        public TaskState State { get; set; }
        /// <summary>
        /// 任务组状态文本
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// 任务数量合计
        /// </summary>
        public decimal TaskQty { get; set; }
    }
}
