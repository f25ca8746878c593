using CYVIVO.Inventory.Task;
using System;

namespace CYVIVO.WMS.INV.Count
{
    public class CountTaskController : TaskController
    {

        /// <summary>
        /// Copies the collected item, lot, source warehouse and source area onto the task. The lot
        /// is stored as a suggestion rather than a fixed lot.
        /// </summary>
        public override void SaveTask(TaskManagement task, TaskCollectData taskCollectData)
        {
            task.Item = taskCollectData.Item;
            task.SuggestLot = taskCollectData.Lot;

            task.FromWarehouseId = taskCollectData.FromWarehouseId;
            task.FromAreaId = taskCollectData.FromAreaId;

            // When no release date was collected, the current local time is used, so ReleaseDate
            // is always set.
            task.ReleaseDate = taskCollectData.ReleaseDate.HasValue ? taskCollectData.ReleaseDate.Value : DateTime.Now;

            // The state is computed after the fields above are assigned, so GetTaskState sees the
            // values already copied onto this task.
            task.State = GetTaskState(task);

            task.TaskGroupId = taskCollectData.TaskGroupId;
        }
    }
}
