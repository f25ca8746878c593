using System;

namespace CYVIVO.Inventory.Task
{
    /// <summary>
    /// 各类作业任务数据的公共部分（即任务数据 TaskData）
    /// </summary>
    [Serializable]
    public class AllTaskData : TaskData
    {
    }
}
