/*
 * Overrides the task save step for wave plan tasks, copying the sow type and the task group id
 * from the collected data onto the task.
 */
using CYVIVO.WMS.Shipment;
using CYVIVO.Inventory.Task;

namespace CYVIVO.WMS.Shipment
{
    public class WavePlanTaskController : TaskController
    {
        /// <summary>
        /// 保存库内任务
        /// </summary>
        /// <param name="task"></param>
        /// <param name="taskCollectData"></param>
        public override void SaveTask(CYVIVO.Inventory.Task.TaskManagement task, TaskCollectData taskCollectData)
        {
            // BaseTransactionData must be non-null here, or this line throws
            // NullReferenceException.
            task.SowType = taskCollectData.BaseTransactionData.SowType;
            task.TaskGroupId = taskCollectData.TaskGroupId;
        }
    }
}
