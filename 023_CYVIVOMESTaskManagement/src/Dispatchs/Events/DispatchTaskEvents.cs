/*
 * Defines two serializable event payloads, one for tasks that were dispatched and one for tasks
 * that were closed, each wrapping an EntityList of DispatchTask.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.MES.TaskManagement.Dispatchs
{
    /// <summary>
    /// 任务单派工完成事件
    /// </summary>
    [Serializable]
    public class DispatchTaskDispatched
    {
        /// <summary>
        /// Stores the given list itself without copying or checking it, so a null argument stays
        /// null.
        /// </summary>
        public DispatchTaskDispatched(EntityList<DispatchTask> dispatchTasks)
        {
            DispatchTasks = dispatchTasks;
        }

        /// <summary>
        /// 派工成功的任务单
        /// </summary>
        public EntityList<DispatchTask> DispatchTasks { get; set; }
    }

    /// <summary>
    /// 任务单关闭事件
    /// </summary>
    [Serializable]
    public class DispatchTaskClose
    {
        public DispatchTaskClose(EntityList<DispatchTask> dispatchTasks)
        {
            DispatchTasks = dispatchTasks;
        }

        /// <summary>
        /// 关闭的任务单（含关联关闭的任务单）
        /// </summary>
        public EntityList<DispatchTask> DispatchTasks { get; set; }
    }
}
