/*
 * Gives the task's actual target location as an object looked up from ActualToLocId on every read,
 * or null when no id is stored; both JSON serializers skip it.
 */
using CYVIVO.Domain;
using CYVIVO.Warehouses;

namespace CYVIVO.Inventory.Task
{
    /// <summary>
    /// 任务的实际目标库位
    /// </summary>
    public partial class TaskManagement
    {
        /// <summary>
        /// 实际目标库位（按 ActualToLocId 读取；未记录时为 null）
        /// </summary>
        [Newtonsoft.Json.JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
        public StorageLocation ActualToLoc
        {
            get { return ActualToLocId.HasValue ? RF.GetById<StorageLocation>(ActualToLocId.Value) : null; }
        }
    }
}
