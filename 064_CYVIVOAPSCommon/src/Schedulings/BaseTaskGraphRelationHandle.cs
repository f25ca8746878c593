/*
 * Groups scheduling tasks into production graphs, giving every set of tasks linked through
 * successor links one graph id and an ordered list of task ids. GenerateTaskGraphRelation walks
 * forward from each task that no task in the list names as a successor. It records every
 * root-to-leaf path as a temporary graph under a new GUID, merges temporary graphs that share a
 * task, and registers the rest unchanged in DicGraphTask and DicTaskGraph.
 * ReGenerateTaskGraphRelation rebuilds only the graphs touched by changed, deleted or added tasks,
 * using a second instance. GenerateTaskGraphRelation must run before the lookups and the rebuild,
 * which read its maps.
 */
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Common.Schedulings
{
    /// <summary>
    /// 任务生产关系处理
    /// 每个任务生成后都要生成相对应的图关关系
    /// </summary>
    /// <typeparam name="D"></typeparam>
    /// <typeparam name="R"></typeparam>
    /// <typeparam name="M"></typeparam>
    public class BaseTaskGraphRelationHandle<D, R, M>
        where D : BaseTaskDetail
        where R : BaseTaskSubRes
        where M : BaseTask<D, R, M>
    {
        #region mProp

        /// <summary>
        /// 图id对应任务id的集合
        /// </summary>
        protected Dictionary<string, List<string>> DicGraphTask { get; set; }

        /// <summary>
        /// key：任务Id
        /// value：图Id
        /// </summary>
        protected Dictionary<string, string> DicTaskGraph { get; set; }

        /// <summary>
        /// 任务
        /// </summary>
        protected Dictionary<string, M> DicRelTask { get; set; }

        /// <summary>
        /// 图关系中分支任务Id
        /// </summary>
        private HashSet<string> TempBranchTaskId { get; set; }

        /// <summary>
        /// 图关系中的图  key：任务Id，value：图Id
        /// 数据结构存在三种情况
        /// 1、tast - > graph
        /// 2、task - > graph-> graph
        /// 3、task - > graph-> graph-> graph
        /// </summary>
        private Dictionary<string, List<string>> DicTempTaskGraph { get; set; }

        /// <summary>
        /// Key: temporary graph id (a GUID); value: the task ids of one root-to-leaf path in walk
        /// order. It is filled during the walk and emptied again as graphs are merged or
        /// registered.
        /// </summary>
        private Dictionary<string, List<string>> DicTempGraphTask { get; set; }


        #endregion

        #region mPublic

        /// <summary>
        /// 生成图关表
        /// </summary>
        /// <param name="taskList"></param>
        public virtual void GenerateTaskGraphRelation(List<M> taskList)
        {
            // Each call starts from empty maps, so graphs from an earlier call on this instance
            // are discarded.
            DicGraphTask = new Dictionary<string, List<string>>();
            DicTaskGraph = new Dictionary<string, string>();
            // ToDictionary throws if two tasks share an ID; this map also limits the walk to tasks
            // that are in taskList.
            DicRelTask = taskList.ToDictionary(p => p.ID);
            //图关系
            DicTempTaskGraph = new Dictionary<string, List<string>>();
            DicTempGraphTask = new Dictionary<string, List<string>>();

            TempBranchTaskId = new HashSet<string>();

            //更新逻辑优化：
            //1、对于追单批插入场景，当后任务新加进来以后，不再查询其余任务的，没有任何影响，不再重建后续关系

            HashSet<string> hashNextTaskIds = new HashSet<string>(taskList.SelectMany(p => p.PostpositionRelationTasks.SelectMany(a => a.Value))
                .Select(p => p.ID).Distinct());

            // Roots are tasks that no task in the list names as a successor. With A→B→C only A is
            // a root, so each chain is walked once from its start.
            List<M> lastTaskList = taskList.Where(p => !hashNextTaskIds.Contains(p.ID)).ToList();

            //2、倒向遍历任务，找到最末尾的一个任务A，任务A是没有后任务的任务
            foreach (var task in lastTaskList)
            {
                // Each root gets a fresh, empty path list, which the recursion appends to.
                GenerateTaskGraphRelation(task, new List<string>());
            }
            //关系生成完成后，在进行任务合并处理
            HashSet<string> tempMergeGraphIdList = new HashSet<string>(TempBranchTaskId.Where(p => DicTempTaskGraph.ContainsKey(p))
                .SelectMany(p => DicTempTaskGraph[p]).Distinct());

            // Only temporary graphs holding a task that lies on more than one path need merging.
            // For example, paths A,B,C and A,B,D share A and B, so their two graphs become one.
            ProcessMergeGraph(tempMergeGraphIdList);

            // The temporary graphs left after merging share no task with any other and are
            // registered as they are; this must follow the merge, which removes the graphs it
            // consumes.
            ProcessNormalGraph();
            TempBranchTaskId.Clear();
        }

        /// <summary>
        /// 重新生成任务图
        /// </summary>
        /// <param name="taskList"></param>
        public virtual void ReGenerateTaskGraphRelation(List<M> reTaskList, List<M> delTaskList, List<M> addTaskList)
        {
            // These are the graphs that currently hold any re-scheduled task; tasks without a
            // graph add nothing.
            var relatedGraphIdList = reTaskList.Where(p => DicTaskGraph.ContainsKey(p.ID)).Select(p => DicTaskGraph[p.ID])
                .Distinct().ToList();
            //去除被删除的任务
            List<string> relatedTaskIdList = relatedGraphIdList.Where(p => DicGraphTask.ContainsKey(p))
                .SelectMany(p => DicGraphTask[p].ToList()).Distinct().ToList();
            // Every task of those graphs is rebuilt except the deleted ones.
            HashSet<string> delTaskIds = new HashSet<string>(delTaskList.Select(p => p.ID).Distinct());
            relatedTaskIdList.RemoveAll(p => delTaskIds.Contains(p));
            // Task objects come from DicRelTask, the instances stored at the last build or add,
            // not from reTaskList.
            List<M> calcTaskList = relatedTaskIdList.Where(p => DicRelTask.ContainsKey(p)).Select(p => DicRelTask[p]).ToList();

            //追单增加的任务处理！！！
            foreach (var addtask in addTaskList)
            {
                // An added task that is already known is skipped, so it is rebuilt only if it
                // belongs to one of the related graphs.
                if (!DicRelTask.ContainsKey(addtask.ID))
                {
                    DicRelTask.Add(addtask.ID, addtask);
                    calcTaskList.Add(addtask);
                }

            }

            //处理掉已经被删的任务和要被计算的任务
            foreach (var task in delTaskList)
            {
                DicRelTask.Remove(task.ID);
                DicTaskGraph.Remove(task.ID);
            }
            // The old graphs are dropped whole, and their surviving tasks lose their mapping
            // below; otherwise DicTaskGraph.Add further down would throw on a duplicate key.
            relatedGraphIdList.ForEach(p => DicGraphTask.Remove(p));
            foreach (var task in calcTaskList)
            {
                DicTaskGraph.Remove(task.ID);
            }

            //生成图的关系
            BaseTaskGraphRelationHandle<D, R, M> taskGraphHandle = new BaseTaskGraphRelationHandle<D, R, M>();
            // A separate instance builds graphs over calcTaskList alone, so successors outside
            // that list are not followed and this instance's maps stay untouched until the copy
            // below.
            taskGraphHandle.GenerateTaskGraphRelation(calcTaskList);
            foreach (var item in taskGraphHandle.DicGraphTask)
            {
                // The new graph ids are fresh GUIDs, so the indexer only adds. The list is copied
                // because the helper's data is cleared next.
                DicGraphTask[item.Key] = new List<string>(item.Value);
            }
            foreach (var item in taskGraphHandle.DicTaskGraph)
            {
                DicTaskGraph.Add(item.Key, item.Value);
            }
            taskGraphHandle.ClearMemoryData();
            taskGraphHandle = null;
        }


        /// <summary>
        /// 获取该任务所在的整个工序的任务Id集合
        /// </summary>
        /// <returns></returns>
        public virtual List<string> GetProductRelationTaskIds(string taskId)
        {
            List<string> taskIds;
            // Returns the stored list itself, so a caller that changes it changes the graph. An
            // unknown task or graph gives a new empty list.
            if (DicTaskGraph.TryGetValue(taskId, out string graphId))
            {
                if (DicGraphTask.TryGetValue(graphId, out taskIds))
                {
                    return taskIds;
                }
            }
            return new List<string>();
        }

        /// <summary>
        /// 获取指定产成品Id集合的所有关联任务
        /// </summary>
        /// <returns></returns>
        public virtual List<string> GetProductRelationTaskIds(List<string> taskIds)
        {
            // Graph ids are de-duplicated so that a graph named by several input tasks is listed
            // once. Each task maps to a single graph, so the result has no repeats; unknown ids
            // are ignored.
            var graphIds = taskIds.Where(p => DicTaskGraph.ContainsKey(p)).Select(p => DicTaskGraph[p]).Distinct().ToList();
            var all = graphIds.Where(p => DicGraphTask.ContainsKey(p)).SelectMany(p => DicGraphTask[p]).ToList();
            return all;
        }

        public virtual string GetGraphIdByTaskId(string taskId)
        {
            // Returns null when the task has no graph.
            DicTaskGraph.TryGetValue(taskId, out string graphId);
            return graphId;
        }
        #endregion

        #region mPrivate
        /// <summary>
        /// 递归生成任务生产图相关的关联关系
        /// </summary>
        /// <param name="task"></param>
        /// <param name="graphId"></param>
        private void GenerateTaskGraphRelation(M task, List<string> taskIds)
        {
            // taskIds is the path from the root to this task. With one successor the same list
            // keeps growing; with several, each branch gets its own copy so the paths do not mix.
            taskIds.Add(task.ID);
            // A task without successors ends its path, and that path becomes one temporary graph.
            if (task.PostpositionRelationTasks.IsNullOrEmpty() || task.PostpositionRelationTasks.All(p => p.Value.Count == 0))
            {
                SetTaskGraphTempRelation(taskIds);
            }
            else
            {
                var nextTasks = task.PostpositionRelationTasks.SelectMany(p => p.Value).ToList();
                // Successors missing from DicRelTask are dropped; if none is left, the path ends
                // here as well.
                nextTasks = nextTasks.Where(p => DicRelTask.ContainsKey(p.ID)).Select(p => DicRelTask[p.ID]).ToList();
                if (nextTasks.Count == 0)
                {
                    SetTaskGraphTempRelation(taskIds);
                }
                else if (nextTasks.Count == 1)
                {
                    GenerateTaskGraphRelation(nextTasks.First(), taskIds);
                }
                else
                {
                    foreach (var item in nextTasks)
                    {
                        List<string> tempTaskIds = new List<string>();
                        tempTaskIds.AddRange(taskIds);
                        GenerateTaskGraphRelation(item, tempTaskIds);
                    }
                }
            }
        }

        /// <summary>
        /// 生成图表数据
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="taskIds"></param>
        protected void SetTaskGraphTempRelation(List<string> taskIds)
        {
            // Each completed path gets a new GUID as its temporary id. In a merge, the GUID of the
            // starting graph becomes the final graph id.
            string tempGraphId = System.Guid.NewGuid().ToString();
            foreach (var item in taskIds)
            {
                SetTaskToTempGraphId(item, tempGraphId);
            }
            SetGraphToTempTaskId(tempGraphId, taskIds);
        }

        /// <summary>
        /// 添加图关系
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="graphId"></param>
        protected void SetTaskToTempGraphId(string taskId, string graphId)
        {
            // A task that already has a graph lies on an earlier path too, so it is marked as a
            // branch task. For example, root A with successors B and C yields paths A,B and A,C,
            // and A gets two graph ids.
            if (!DicTempTaskGraph.TryGetValue(taskId, out List<string> graphIds))
            {
                //里面数据的产生可能是因为存在分支任务，也可能是存在未合并的关系数据
                graphIds = new List<string>();
                DicTempTaskGraph.Add(taskId, graphIds);
            }
            else
            {
                //如果下面已经存在数据了，那么现在的这条任务数据就是分支任务数据
                if (!TempBranchTaskId.Contains(taskId))
                {
                    TempBranchTaskId.Add(taskId);
                }
            }
            //上述设置了，这里就不用重新重新判断key是否存在
            graphIds.Add(graphId);
        }

        protected void SetGraphToTempTaskId(string graphId, List<string> taskIds)
        {
            if (!DicTempGraphTask.TryGetValue(graphId, out List<string> tempTaskIds))
            {
                tempTaskIds = new List<string>();
                DicTempGraphTask.Add(graphId, tempTaskIds);
            }
            // When called from SetTaskGraphTempRelation the GUID is new, so the list holds exactly
            // one path.
            tempTaskIds.AddRange(taskIds);
        }


        /// <summary>
        /// Both lookups return de-duplicated ids and skip keys with no temporary data;
        /// ProcessMergeGraph alternates them to grow a connected component.
        /// </summary>
        protected List<string> GetGraphIdbyTaskId(List<string> taskIds)
        {
            List<string> graphIds = taskIds.Where(p => DicTempTaskGraph.ContainsKey(p)).SelectMany(p => DicTempTaskGraph[p])
                .Distinct()
                .ToList();
            return graphIds;
        }

        protected List<string> GetTaskIdByGraphId(List<string> graphIds)
        {
            List<string> taskIds = graphIds.Where(p => DicTempGraphTask.ContainsKey(p)).SelectMany(p => DicTempGraphTask[p])
                .Distinct()
                .ToList();
            return taskIds;
        }

        protected List<string> GetOrderTaskIdByGraphId(List<string> graphIds)
        {
            // Maps each placed task id to its current index in resultTaskIds, and must be shifted
            // whenever ids are inserted before it.
            Dictionary<string, int> existsTaskIds = new Dictionary<string, int>();
            List<List<string>> allTaskIds = graphIds.Where(p => DicTempGraphTask.ContainsKey(p))
                .Select(p => DicTempGraphTask[p]).ToList();
            List<string> resultTaskIds = new List<string>();

            List<string> tempTaskIds;
            foreach (var taskIds in allTaskIds)
            {
                tempTaskIds = new List<string>();
                foreach (var taskId in taskIds)
                {
                    // New ids are buffered until the path reaches an id that is already placed;
                    // the buffer is then inserted just before it, keeping the path's own order.
                    if (existsTaskIds.ContainsKey(taskId))
                    {
                        if (tempTaskIds.Any())
                        {
                            //插入数据到相应的地方
                            int insertIndex = existsTaskIds[taskId];
                            // Example: with A,B,C placed (B at index 1) and path D,B,E, D is
                            // buffered. At B it is inserted at index 1, giving A,D,B,C with D at
                            // index 1.
                            resultTaskIds.InsertRange(insertIndex, tempTaskIds);
                            tempTaskIds.ForEach(p => existsTaskIds.Add(p, insertIndex++));
                            //排在已存在的任务Id后面的任务下标都要重新计算
                            for (int i = insertIndex; i < resultTaskIds.Count; i++)
                            {
                                // Every id from the existing one onward moves right by the run's
                                // length; in the example B goes to 2 and C to 3.
                                existsTaskIds[resultTaskIds[i]] += tempTaskIds.Count;
                            }
                            tempTaskIds.Clear();
                        }

                    }
                    else
                    {
                        tempTaskIds.Add(taskId);
                    }
                }

                // New ids after the last placed one are appended; in the example E goes to index
                // 4, giving A,D,B,C,E.
                if (tempTaskIds.Any())
                {
                    int index = 0;
                    if (!resultTaskIds.IsNullOrEmpty())
                    {
                        index = resultTaskIds.Count;
                    }
                    tempTaskIds.ForEach(p => existsTaskIds.Add(p, index++));
                    resultTaskIds.AddRange(tempTaskIds);
                }
            }

            return resultTaskIds;
        }

        protected void RemoveTempTaskId(List<string> taskIds)
        {
            taskIds.ForEach(p => DicTempTaskGraph.Remove(p));
        }

        protected void RemoveTempGraphId(List<string> graphIds)
        {
            graphIds.ForEach(p => DicTempGraphTask.Remove(p));
        }


        private void ProcessMergeGraph(HashSet<string> mergeGraphIdList)
        {
            // Each pass takes one graph and widens it to its connected component by alternating
            // graph→tasks→graphs until the graph count stops growing.
            while (mergeGraphIdList.Any())
            {
                bool isSuccess = false;
                string tempGraphId = mergeGraphIdList.First();
                List<string> relatedGraphIds = new List<string>() { tempGraphId };
                //设置一个循环上限数，处理异常情况
                for (int i = 1; i <= DicTempGraphTask.Count; i++)
                {
                    // The cap of DicTempGraphTask.Count passes is enough for consistent data,
                    // since every pass that does not finish adds at least one graph.
                    var taskIds = GetTaskIdByGraphId(relatedGraphIds);
                    var graphIds = GetGraphIdbyTaskId(taskIds);
                    // graphIds always contains relatedGraphIds, because each graph's tasks map
                    // back to it, so equal counts mean no new graph was found.
                    if (graphIds.Count == relatedGraphIds.Count)
                    {
                        isSuccess = true;
                        var graphTaskIds = GetOrderTaskIdByGraphId(graphIds);
                        // The component is stored under the id of the graph it started from, with
                        // task ids in merged path order.
                        SetTaskGraphRelation(tempGraphId, graphTaskIds);

                        RemoveTempTaskId(taskIds);
                        RemoveTempGraphId(graphIds);

                        //移除所有排到已处理列表
                        graphIds.ForEach(p => mergeGraphIdList.Remove(p));
                        break;
                    }
                    relatedGraphIds = graphIds;
                }
                // When the cap is hit, only the starting graph leaves the merge set, and its
                // temporary data is left for ProcessNormalGraph.
                if (!isSuccess)
                {
                    mergeGraphIdList.Remove(tempGraphId);
                }
            }
        }

        private void ProcessNormalGraph()
        {
            // Keys are copied to a list because entries are removed inside the loop.
            var graphIds = DicTempGraphTask.Keys.ToList();
            foreach (var graphId in graphIds)
            {
                var taskIds = DicTempGraphTask[graphId];
                SetTaskGraphRelation(graphId, taskIds);
                RemoveTempTaskId(taskIds);
                RemoveTempGraphId(new List<string>() { graphId });
            }
        }
        protected void SetTaskGraphRelation(string graphId, List<string> taskIds)
        {
            // The list is copied so that later changes to the temporary list do not reach it.
            // DicTaskGraph.Add throws if a task already has a graph, so each task must end in
            // exactly one graph.
            DicGraphTask.Add(graphId, new List<string>(taskIds));
            taskIds.ForEach(p => DicTaskGraph.Add(p, graphId));
        }
        public virtual void ClearMemoryData()
        {
            // Afterwards every map is null, so every member except GenerateTaskGraphRelation fails
            // until that method runs again.
            DicGraphTask?.Clear();
            DicGraphTask = null;
            DicTaskGraph?.Clear();
            DicTaskGraph = null;
            DicRelTask?.Clear();
            DicRelTask = null;

            TempBranchTaskId?.Clear();
            TempBranchTaskId = null;
            DicTempTaskGraph?.Clear();
            DicTempTaskGraph = null;
            DicTempGraphTask?.Clear();
            DicTempGraphTask = null;
        }
        #endregion

    }

}
