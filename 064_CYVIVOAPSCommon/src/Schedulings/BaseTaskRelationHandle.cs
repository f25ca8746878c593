/*
 * Rebuilds the predecessor and successor links between scheduling tasks from their details'
 * process-order ids. UpdateTaskRelation clears both link maps on every task and indexes the
 * non-deleted tasks by the ProcessTechOrderID of each active detail. Then, for each detail that
 * names a NextProceTechOrderID, it links its task to every task indexed under that id, in both
 * directions, keyed by the detail's ProductRelation.
 */
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Common.Schedulings
{
    /// <summary>
    /// 任务关系处理
    /// 每个任务生成后都要生成相对应的前后关系
    /// </summary>
    public class BaseTaskRelationHandle
    {
        #region mPublic

        /// <summary>
        /// 更新任务关系
        /// </summary>
        /// <typeparam name="D"></typeparam>
        /// <typeparam name="R"></typeparam>
        /// <typeparam name="M"></typeparam>
        /// <param name="taskList"></param>
        public void UpdateTaskRelation<D, R, M>(List<M> taskList)
            where D : BaseTaskDetail
            where R : BaseTaskSubRes
            where M : BaseTask<D, R, M>
        {
            foreach (var task in taskList)
            {
                // Deleted tasks are cleared too but are never relinked, so they end with empty
                // maps.
                task.PostpositionRelationTasks.Clear();
                task.PrepositionRelationTasks.Clear();
            }
            var handelTaskList = taskList.Where(p => p.OperateType != DBOperateType.Delete).ToList();

            // The index is built only from non-deleted tasks, so a deleted task is never chosen as
            // a successor or a predecessor.
            var dicPTOrderTask = ToPTOrderTask<D, R, M>(handelTaskList);
            // 生成前后关系
            foreach (var task in handelTaskList)
            {
                AddTaskRelation<D, R, M>(task, dicPTOrderTask);
            }
        }
        #endregion


        #region mPrivate

        /// <summary>
        /// 需要计算出:工序ID和任务列表的集合
        /// </summary>
        /// <typeparam name="D"></typeparam>
        /// <typeparam name="R"></typeparam>
        /// <typeparam name="M"></typeparam>
        /// <param name="productionTaskList"></param>
        /// <returns></returns>
        private Dictionary<double, List<M>> ToPTOrderTask<D, R, M>(List<M> productionTaskList)
            where D : BaseTaskDetail
            where R : BaseTaskSubRes
            where M : BaseTask<D, R, M>
        {
            Dictionary<double, List<M>> dicPTOrderTask = new Dictionary<double, List<M>>();
            foreach (var task in productionTaskList)
            {
                foreach (var detail in task.ActiveDetails)
                {
                    // A task is added once per active detail carrying that id, so it can appear
                    // several times under one key; the Contains checks in AddTaskRelation keep the
                    // links unique.
                    if (!dicPTOrderTask.TryGetValue(detail.ProcessTechOrderID, out List<M> tasks))
                    {
                        tasks = new List<M>();
                        dicPTOrderTask[detail.ProcessTechOrderID] = tasks;
                    }
                    tasks.Add(task);
                }
            }
            return dicPTOrderTask;
        }

        /// <summary>
        /// 添加指定任务的前后任务关系
        /// </summary>
        /// <typeparam name="D"></typeparam>
        /// <typeparam name="R"></typeparam>
        /// <typeparam name="M"></typeparam>
        /// <param name="task">目标任务</param>
        /// <param name="dicPTOrderTask">任务列表</param>
        private void AddTaskRelation<D, R, M>(M task, Dictionary<double, List<M>> dicPTOrderTask)
            where D : BaseTaskDetail
            where R : BaseTaskSubRes
            where M : BaseTask<D, R, M>
        {
            //和该任务明细关系相对应的所有的任务明细
            var groupDetails = task.ActiveDetails.Where(p => p.ProductRelation.HasValue).GroupBy(p => p.ProductRelation);
            // Only details with a ProductRelation value take part, and that value is the key under
            // which the links are stored on both tasks.
            foreach (var group in groupDetails)
            {
                foreach (var detail in group)
                {
                    if (detail.NextProceTechOrderID.HasValue)
                    {
                        // Matching uses the process-order id alone: any task with an active detail
                        // at NextProceTechOrderID becomes a successor, whatever its own
                        // ProductRelation. An id with no tasks adds nothing and creates no empty
                        // list.
                        if (dicPTOrderTask.TryGetValue(detail.NextProceTechOrderID.Value, out List<M> postpositionTasks))
                        {
                            //该任务的后置任务集合
                            if (!task.PostpositionRelationTasks.TryGetValue(group.Key.Value, out List<M> nextTasks))
                            {
                                nextTasks = new List<M>();
                                task.PostpositionRelationTasks[group.Key.Value] = nextTasks;
                            }
                            foreach (var nextTask in postpositionTasks)
                            {
                                if (!nextTasks.Contains(nextTask)) nextTasks.Add(nextTask);
                                //下一个任务的前置任务集合
                                if (!nextTask.PrepositionRelationTasks.TryGetValue(group.Key.Value, out List<M> preTasks))
                                {
                                    preTasks = new List<M>();
                                    nextTask.PrepositionRelationTasks[group.Key.Value] = preTasks;
                                }

                                if (!preTasks.Contains(task)) preTasks.Add(task);
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
