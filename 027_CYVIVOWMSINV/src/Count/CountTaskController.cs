/*
 * Turns collected task data into stock-count tasks. It reuses the base CreateTask flow and
 * overrides SaveTask, which copies item, lot, source location, release date and task group from
 * each collected record onto its task.
 */
using CYVIVO.Inventory.Task;
using System;
using System.Collections.Generic;
using CYVIVO.Domain;

namespace CYVIVO.WMS.INV.Count
{
    public class CountTaskController : TaskController
    {
        /// <summary>
        /// 按采集数据生成盘点任务（经 SaveTask 带上任务组）
        /// </summary>
        public virtual EntityList<TaskManagement> CreateTaskStockCount(List<TaskCollectData> datas)
        {
            return CreateTask(datas);
        }

        public override void SaveTask(TaskManagement task, TaskCollectData taskCollectData)
        {
            task.Item = taskCollectData.Item;
            task.SuggestLot = taskCollectData.Lot;

            task.FromWarehouseId = taskCollectData.FromWarehouseId;
            task.FromAreaId = taskCollectData.FromAreaId;

            // A missing ReleaseDate falls back to the current local time, so every saved task ends
            // up with a release date.
            task.ReleaseDate = taskCollectData.ReleaseDate.HasValue ? taskCollectData.ReleaseDate.Value : DateTime.Now;

            // The state is computed only after the copies above, so any of those fields
            // GetTaskState reads are already filled.
            task.State = GetTaskState(task);

            task.TaskGroupId = taskCollectData.TaskGroupId;
        }
    }
}
