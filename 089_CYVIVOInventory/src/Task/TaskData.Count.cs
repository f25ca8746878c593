using CYVIVO.WMS.Common;

namespace CYVIVO.Inventory.Task
{
    /// <summary>
    /// 盘点任务数据：分配策略、库位类型、盘点结果
    /// </summary>
    public partial class TaskData
    {
        /// <summary>
        /// 分配策略
        /// </summary>
        public string AllocationStrategy { get; set; }
        /// <summary>
        /// 库位类型
        /// </summary>
        public StorageLocationType? StorageLocationType { get; set; }
        /// <summary>
        /// 盘点结果
        /// </summary>
        public CountResultType? CountResultType { get; set; }
    }
}
