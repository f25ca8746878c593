/*
 * Keeps an in-memory pool of production tasks for scheduling, holding two views of the same tasks.
 * One view is a dictionary keyed by task ID. The other is an ordered collection per resource ID,
 * built by RefreshResProdTask and kept in step by AddResTask and RemoveResTask whenever a task's
 * resource, visibility or operate type changes. LoadProductionTask must run first, because most
 * methods read DicAllProdTask without a null check. Relation queries walk each task's preposition
 * and postposition dictionaries, or the graph built by GenerateTaskGraphRelation. Time-window,
 * mould and sub-resource queries scan all tasks and mostly skip the ones flagged Delete.
 */
using CYVIVO.APS.Common.BinarySorts;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.Common.Extension;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Common.Schedulings
{
    /// <summary>
    /// 注意：此类必须与服务端代码保持一致
    /// </summary>
    public partial class ProductionTaskPool
    {
        
        /// <summary>
        /// Passes this pool to the static ProductionTask factory and returns what it builds; the
        /// task is not added to either dictionary here.
        /// </summary>
        public ProductionTask CreateProductionTask()
        {
            return ProductionTask.CreateProductionTask(this);
        }
        /// <summary>
        /// 所有任务
        /// </summary>
        public Dictionary<string, ProductionTask> DicAllProdTask { get; private set; }
        /// <summary>
        /// 每个资源下的任务，需要保证任务是有序的
        /// </summary>
        protected Dictionary<double, BaseTaskBinarySort<ProductionTaskDetail, ProductionTaskSubRes, ProductionTask>> DicResProdTask { get; set; }
        /// <summary>
        /// Each comparer is copied into a per-resource sort only when GetResProdTask first creates
        /// that sort, so assigning a new comparer later does not reach existing sorts until
        /// RefreshResProdTask clears and rebuilds them.
        /// </summary>
        public virtual IComparer<ProductionTask> OperationComparer { get; set; }
        public virtual IComparer<ProductionTask> PreComparer { get; set; }
        public virtual IComparer<ProductionTask> NextComparer { get; set; }
        /// <summary>
        /// 所有设备资源
        /// </summary>
        public Dictionary<double, Facility> DicAllFacility { get; set; }

        /// <summary>
        /// 生产任关联章图形
        /// </summary>
        public BaseTaskGraphRelationHandle<ProductionTaskDetail, ProductionTaskSubRes, ProductionTask> TaskGraphRelation { get; set; }
        /// <summary>
        /// Only the comparers and the empty per-resource dictionary are set here; DicAllProdTask
        /// stays null until LoadProductionTask, and DicAllFacility until a caller assigns it.
        /// </summary>
        public ProductionTaskPool()
        {
            OperationComparer = new BaseTaskComparer<ProductionTaskDetail, ProductionTaskSubRes, ProductionTask>();
            PreComparer = new BaseTaskPreComparer<ProductionTaskDetail, ProductionTaskSubRes, ProductionTask>();
            NextComparer = new BaseTaskNextComparer<ProductionTaskDetail, ProductionTaskSubRes, ProductionTask>();
            DicResProdTask = new Dictionary<double, BaseTaskBinarySort<ProductionTaskDetail, ProductionTaskSubRes, ProductionTask>>();
        }

        /// <summary>
        /// 调试输出：任务总数与各资源上的任务数之和，二者应一致
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private void DebugTaskCount()
        {
            // Calls run only in builds that define DEBUG. The two numbers match only when every
            // task is visible, not flagged Delete and on a resource ID above zero, because the
            // per-resource sorts leave all other tasks out.
            var allCount = DicAllProdTask == null ? 0 : DicAllProdTask.Count;
            var resCount = DicResProdTask == null ? 0 : DicResProdTask.Values.Sum(p => p.Count());
            System.Diagnostics.Debug.WriteLine("ProductionTaskPool: 任务数 {0}，资源任务数 {1}", allCount, resCount);
        }

        /// <summary>
        /// Replaces the whole ID dictionary instead of merging into it. With isRefreshResTask false
        /// the per-resource sorts keep their old contents; GetResourceProductionTask(double)
        /// rebuilds them only when none exist.
        /// </summary>
        public void LoadProductionTask(List<ProductionTask> taskList, bool isRefreshResTask = true)
        {
            // ToDictionary throws ArgumentException if two tasks share an ID, and the previous
            // dictionary stays in place when that happens.
            DicAllProdTask = taskList.ToDictionary(p => p.ID);
            if (isRefreshResTask)
                RefreshResProdTask();
        }

        /// <summary>
        /// 将所有任务设置为只读状态
        /// </summary>
        public void SetAllTaskReadOnly()
        {
            // 快照数据，由于此数据不再服务端修改，所以所有任务设置为只读
            if (DicAllProdTask != null)
            {
                // Sets IsAuthorized to false on every loaded task, including those flagged Delete;
                // with no tasks loaded, nothing happens.
                DicAllProdTask.Values.ForEach(p => p.IsAuthorized = false);
            }
        }
       
        /// <summary>
        /// 排出锁定设备
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        public bool IsOptimizationLocked(ProductionTask task)
        {
            // True when the task is locked, its status is not Undone, its resource ID is above
            // zero but missing from DicAllFacility, or its facility exists but is not active. For
            // example, ResourceID 5 with no facility 5 is locked, while an unlocked Undone task on
            // ResourceID 0 is not. DicAllFacility must be set before this is called.
            return task.IsLocked || task.Status != TaskPlanStatus.Undone || (task.ResourceID > 0 && !DicAllFacility.ContainsKey(task.ResourceID)) || (DicAllFacility.ContainsKey(task.ResourceID) && !DicAllFacility[task.ResourceID].IsActivity);
        }

        /// <summary>
        /// 添加一个任务，但不能用来移动任务
        /// 移动任务的话，请调用 SetResourceTime()
        /// </summary>
        /// <param name="task"></param>
        public void AddProductionTask(ProductionTask task, bool isUpdateResTask)
        {
            // 先删除原来任务的位置,为方便调用，请使用包含 重载
            if (isUpdateResTask && DicAllProdTask.ContainsKey(task.ID))
            {
                // 从资源上删除某个任务
                RemoveResTask(task, task.ResourceID);
            }

            // The indexer overwrites any earlier entry with the same ID. Removing it from its
            // resource first, as above, keeps the sort from holding it twice. With isUpdateResTask
            // false the sorts are left untouched.
            DicAllProdTask[task.ID] = task;
            if (isUpdateResTask)
            {
                // AddResTask ignores invisible tasks and resource IDs of zero or below, so such a
                // task ends up only in DicAllProdTask.
                AddResTask(task, task.ResourceID);

                DebugTaskCount();
            }
        }

        /// <summary>
        /// 删除任务
        /// </summary>
        /// <param name="task"></param>
        public void RemoveTask(ProductionTask task)
        {
            // 移除新建的任务
            if (task.OperateType == DBOperateType.Insert)
                DicAllProdTask.Remove(task.ID);
            else
                task.SetOperateType(DBOperateType.Delete);
            // 删除先后置任务
            RemoveTaskRelation(task);
            // 从资源上删除任务
            RemoveResTask(task, task.ResourceID);
            // Relations and resource placement are removed in both branches, so a Delete-flagged
            // task is left with no links and no slot on its resource.
            DebugTaskCount();
        }

        /// <summary>
        /// 删除先后置任务
        /// </summary>
        /// <param name="task"></param>
        public void RemoveTaskRelation(ProductionTask task)
        {

            // Unlinks this task from each successor's preposition lists under every relation type.
            // The dictionaries are read here before they are cleared at the end, because clearing
            // first would leave nothing to walk.
            foreach (var vLists in task.PostpositionRelationTasks.Values)
            {
                foreach (var item in vLists)
                {
                    foreach (var preList in item.PrepositionRelationTasks.Values)
                        preList.Remove(task);
                }
            }

            // Mirror of the loop above: removes this task from every predecessor's postposition
            // lists.
            foreach (var vLists in task.PrepositionRelationTasks.Values)
            {
                foreach (var item in vLists)
                {
                    foreach (var postList in item.PostpositionRelationTasks.Values)
                        postList.Remove(task);
                }
            }

            // Clearing both dictionaries afterwards makes the unlinking symmetric, so neither side
            // still points at the other.
            task.PostpositionRelationTasks.Clear();
            task.PrepositionRelationTasks.Clear();
        }

        /// <summary>
        /// 更新设备类型和生产批的关联关系
        /// </summary>
        public void UpdateTaskRelation()
        {
            // A new handle is made per call and given every task in the pool, including
            // Delete-flagged ones, unlike GenerateTaskGraphRelation.
            var taskRelationHandle = new BaseTaskRelationHandle();
            taskRelationHandle.UpdateTaskRelation<ProductionTaskDetail, ProductionTaskSubRes, ProductionTask>(DicAllProdTask.Values.ToList());
        }

        /// <summary>
        /// 生成任务关系图
        /// </summary>
        public void GenerateTaskGraphRelation()
        {
            // Frees the previous graph's data before replacing it, so the old handle is not left
            // holding references.
            if (TaskGraphRelation != null) TaskGraphRelation.ClearMemoryData();
            TaskGraphRelation = new BaseTaskGraphRelationHandle<ProductionTaskDetail, ProductionTaskSubRes, ProductionTask>();
            // The graph is built only from tasks not flagged Delete; tasks added or removed later
            // need ReGenerateTaskGraphRelation or another full rebuild.
            TaskGraphRelation.GenerateTaskGraphRelation(DicAllProdTask.Values.Where(p => p.OperateType != DBOperateType.Delete).ToList());
        }
        /// <summary>
        /// 重新生成任务关系
        /// </summary>
        public void ReGenerateTaskGraphRelation(List<ProductionTask> reTaskList, List<ProductionTask> delTaskList, List<ProductionTask> addTaskList)
        {
            // Needs GenerateTaskGraphRelation to have run first, since TaskGraphRelation is used
            // without a null check.
            TaskGraphRelation.ReGenerateTaskGraphRelation(reTaskList, delTaskList, addTaskList);

        }

        /// <summary>
        /// 此方法询问上下道任务，用于优化界面高亮等显示.
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        public Range<DateTime> GetAcceptableRange(ProductionTask task)
        {
            // 前后道任务最快可以什么时候做，工序就在这2个时间范围之内调整
            Range<DateTime> range = new Range<DateTime>();
            // Starts fully open, so a task with no relations and no promise date gets MinValue to
            // MaxValue.
            range.From = DateTime.MinValue;
            range.To = DateTime.MaxValue;
            // 上道任务
            List<ProductionTask> preEndTasks;
            // For ProductRelation.ES predecessors, the window cannot start before the latest
            // predecessor end time.
            if (task.PrepositionRelationTasks.TryGetValue(ProductRelation.ES, out preEndTasks) && preEndTasks.Any())
            {
                var time = preEndTasks.Max(p => p.EndTime);
                if (time > range.From)
                    range.From = time;
            }
            List<ProductionTask> preStartTasks;
            // For ProductRelation.SS predecessors, the latest predecessor start time can push From
            // later still; the larger of the two bounds wins.
            if (task.PrepositionRelationTasks.TryGetValue(ProductRelation.SS, out preStartTasks) && preStartTasks.Any())
            {
                var time = preStartTasks.Max(p => p.StartTime);
                if (time > range.From)
                    range.From = time;
            }
            // 从资源的层面来说，下一道任务的开始时间就是本工序可以调整到的最大结束时间。
            List<ProductionTask> postEndTasks;
            if (task.PostpositionRelationTasks.TryGetValue(ProductRelation.ES, out postEndTasks) && postEndTasks.Any())
            {
                // For ProductRelation.ES successors, the window must end by the earliest successor
                // start.
                DateTime time = postEndTasks.Min(p => p.StartTime);
                if (time < range.To)
                    range.To = time;
            }
            List<ProductionTask> postStartTasks;
            if (task.PostpositionRelationTasks.TryGetValue(ProductRelation.SS, out postStartTasks) && postStartTasks.Any())
            {
                // For ProductRelation.SS successors, the earliest successor start plus this task's
                // own duration bounds the end. For example, a successor start of 11:00 and a task
                // running 08:00–10:00 gives 13:00.
                DateTime time = postStartTasks.Min(p => p.StartTime);
                time = time.AddSeconds((task.EndTime - task.StartTime).TotalSeconds);
                if (time < range.To)
                    range.To = time;
            }
            // Clamps To to the promise date. PromiseDelivery is nullable; comparing with null
            // yields false, so a task without one is not clamped. Continuing the example, a
            // promise of 12:00 turns 13:00 into 12:00.
            if (range.To > task.PromiseDelivery)
                range.To = task.PromiseDelivery.Value;
            return range;
        }

        /// <summary>
        /// 获取一个任务全局时间范围
        /// </summary>
        /// <param name="task"></param>
        public Range<DateTime> GetOrderRange(ProductionTask task)
        {
            // Relies on TaskGraphRelation, so the graph must be generated first.
            List<ProductionTask> aboutTasks = GetAboutAllTaskPlan(task);

            Range<DateTime> range = new Range<DateTime>();
            // When no related tasks are found, the range stays as Range's default constructor left
            // it.
            if (aboutTasks.Count > 0)
            {
                // Spans from the earliest start to the latest end across all related tasks.
                range.From = aboutTasks.Min(p => p.StartTime);
                range.To = aboutTasks.Max(p => p.EndTime);
            };
            return range;
        }

        /// <summary>
        /// 取一个任务相关前置任务
        /// </summary>
        /// <param name="tp"></param>
        /// <returns></returns>
        public List<ProductionTask> GetPrepositionTasks(ProductionTask tp)
        {
            // Flattens all relation types into one list; a task linked under two types appears
            // twice.
            return tp.PrepositionRelationTasks.Values.SelectMany(p => p).ToList();
        }
        /// <summary>
        /// 取一个任务相关后置任务
        /// </summary>
        /// <param name="tp"></param>
        /// <returns></returns>
        public List<ProductionTask> GetPostpositionTasks(ProductionTask tp)
        {
            return tp.PostpositionRelationTasks.Values.SelectMany(p => p).ToList();
        }

        /// <summary>
        /// 取一个任务所有的工艺工单任务
        /// </summary>
        /// <param name="tp"></param>
        /// <param name="dicOrderTask"></param>
        /// <returns></returns>
        public List<ProductionTask> GetProductOrderTasks(ProductionTask tp, Dictionary<double, List<ProductionTask>> dicOrderTask = null)
        {
            // Elements of tp.ProductOrderIds are used directly as dictionary keys, so each one is
            // matched exactly.
            var orderIds = tp.ProductOrderIds;
            if (dicOrderTask != null)
            {
                var tempTasks = new List<ProductionTask>();
                foreach (var item in orderIds)
                {
                    // Order IDs missing from the supplied map add nothing rather than throwing.
                    var tasks = dicOrderTask.ContainsKey(item) ? dicOrderTask[item] : new List<ProductionTask>();
                    tempTasks.AddRange(tasks.ToArray());
                }
                // A task filed under several of tp's orders is collected more than once, so
                // Distinct removes the repeats.
                return tempTasks.Distinct().ToList();
            }
            // Without a map, all non-deleted tasks are scanned. A task matches when the first of
            // tp's order IDs, in tp's order, that it also carries is above zero. With no shared ID
            // the default 0 excludes it. The result can include tp itself.
            return DicAllProdTask.Values.Where(x => x.OperateType != DBOperateType.Delete && orderIds.FirstOrDefault(p => x.ProductOrderIds.Contains(p)) > 0).ToList();
        }
        /// <summary>
        /// 取一个任务关联的所有生产任务
        /// </summary>
        /// <param name="tp"></param>
        /// <returns></returns>
        public List<ProductionTask> GetAboutAllTaskPlan(ProductionTask tp)
        {
            // IDs from the graph that are no longer in DicAllProdTask are dropped rather than
            // throwing.
            List<string> productIds = TaskGraphRelation.GetProductRelationTaskIds(tp.ID);
            List<ProductionTask> productionTaskPlans = productIds.Where(p => DicAllProdTask.ContainsKey(p)).Select(p => DicAllProdTask[p]).ToList();
            return productionTaskPlans;
        }
        /// <summary>
        /// 取一个任务关联的所有生产任务
        /// </summary>
        /// <param name="tp"></param>
        /// <returns></returns>
        public List<ProductionTask> GetAboutAllTaskPlan(List<ProductionTask> taskList)
        {
            // Repeated input tasks are reduced to unique IDs before the graph lookup.
            List<string> productIdList = taskList.Select(p => p.ID).Distinct().ToList();
            List<string> productIds = TaskGraphRelation.GetProductRelationTaskIds(productIdList);
            List<ProductionTask> productionTaskPlans = productIds.Where(p => DicAllProdTask.ContainsKey(p)).Select(p => DicAllProdTask[p]).ToList();
            return productionTaskPlans;
        }

        /// <summary>
        ///获取一个任务所有的下道任务
        /// </summary>
        /// <param name="tp"></param>
        /// <returns></returns>
        public List<ProductionTask> GetAllPostpositionTasks(ProductionTask tp)
        {
            // Breadth-first walk that uses the list itself as the queue: f is the read position,
            // and new finds are appended behind it.
            List<ProductionTask> tasks = new List<ProductionTask>();
            var f = 0;
            var frontTasks = GetPostpositionTasks(tp);
            // The ID set stops revisits, so cycles end the walk. Since tp's own ID is not seeded,
            // a cycle back to tp adds tp to the result. The direct successors go in unfiltered, so
            // one linked under two relation types appears twice.
            var frontIds = new HashSet<string>(frontTasks.Select(p => p.ID).Distinct());
            tasks.AddRange(frontTasks);
            //查询所有对象
            while (f < tasks.Count)
            {
                // Example: with A→B, B→C and B→D, starting from A the list is [B]; reading B
                // appends C and D; C and D add nothing, so the result is [B, C, D].
                var frontTask = GetPostpositionTasks(tasks[f]);
                foreach (var task in frontTask)
                {
                    if (frontIds.Contains(task.ID)) continue;
                    frontIds.Add(task.ID);
                    tasks.Add(task);
                }
                f++;
            }
            return tasks;
        }
        /// <summary>
        /// 获取一批任务所有的下道任务
        /// </summary>
        /// <param name="tps"></param>
        /// <returns></returns>
        public List<ProductionTask> GetAllPostpositionTasks(List<ProductionTask> tps)
        {
            List<ProductionTask> tasks = new List<ProductionTask>();
            foreach (ProductionTask task in tps)
            {
                var plans = GetAllPostpositionTasks(task);
                foreach (var item in plans)
                {
                    // List.Contains scans linearly and compares with Equals, keeping first-seen
                    // order; cost grows with the square of the result size.
                    if (tasks.Contains(item)) continue;
                    tasks.Add(item);
                }
            }
            return tasks;
        }

        /// <summary>
        /// 取任务的所有下级依懒
        /// </summary>
        /// <param name="tp"></param>
        /// <returns></returns>
        public List<ProductionTask> GetAllPrepositionTasks(ProductionTask tp)
        {
            // Same breadth-first walk as GetAllPostpositionTasks, but following predecessors.
            List<ProductionTask> tasks = new List<ProductionTask>();
            var f = 0;
            var backTasks = GetPrepositionTasks(tp);
            // The ID set prevents endless loops on cyclic links; the same caveats about tp and
            // duplicate direct links apply.
            var backIds = new HashSet<string>(backTasks.Select(p => p.ID).Distinct());
            tasks.AddRange(backTasks);
            //查询所有对象
            while (f < tasks.Count)
            {
                var backTask = GetPrepositionTasks(tasks[f]);
                foreach (var task in backTask)
                {
                    if (backIds.Contains(task.ID)) continue;
                    backIds.Add(task.ID);
                    tasks.Add(task);
                }
                f++;
            }
            return tasks;
        }

        //取的排单所有影响到的任务
        public List<ProductionTask> GetEffectTask(List<ProductionTask> tps)
        {
            // Collects tasks affected by changing the batch tps: direct neighbours of each task,
            // plus same-mould-bar tasks overlapping it in time.
            var tasks = new List<ProductionTask>();
            foreach (var tp in tps)
            {
                var backTask = new List<ProductionTask>();
                var postTask = GetPostpositionTasks(tp);
                var preTask = GetPrepositionTasks(tp);
                backTask.AddRange(postTask);
                backTask.AddRange(preTask);
                // 加上相同模具的作业
                if (tp.MouldBarId > 0)
                {
                    // Overlap is strict on both ends. With tp at 08:00–10:00, a task at
                    // 10:00–12:00 on the same MouldBarId is not included, while one at 09:00–11:00
                    // is. A MouldBarId of zero or below skips this step.
                    var tempTasks = DicAllProdTask.Values.Where(x => x.OperateType != DBOperateType.Delete && x.MouldBarId == tp.MouldBarId && x.ID != tp.ID &&
                       x.StartTime < tp.EndTime && x.EndTime > tp.StartTime).ToList();
                    backTask.AddRange(tempTasks);
                }
                foreach (var item in backTask)
                {
                    if (tasks.Contains(item)) continue;
                    // Tasks already in the input batch are never reported as affected, even when
                    // they are related to each other.
                    if (tps.Contains(item)) continue;
                    tasks.Add(item);
                }
            }
            return tasks.Distinct().ToList();
        }
        //取出某个时间段的生产任务
        public List<ProductionTask> GetDateSectionTasks(DateTime start, DateTime end)
        {
            // Unlike most queries here, this one does not skip Delete-flagged tasks. The bounds
            // are compared through the GreaterEqual and LessEqual extensions.
            return DicAllProdTask.Values.Where(p => p.EndTime.GreaterEqual(start) && p.StartTime.LessEqual(end)).ToList();
        }


        public List<ProductionTask> GetMoudleBarAbountTask(double mouldBarId)
        {
            // Returns every non-deleted task on the given mould bar, whatever its time.
            return DicAllProdTask.Values.Where(p => p.OperateType != DBOperateType.Delete && p.MouldBarId == mouldBarId).ToList();
        }
        public List<ProductionTask> GetMoudleAbountTask(double mouldId)
        {
            // Matches on MouldId, not MouldBarId, despite sharing a name with the overload below.
            return DicAllProdTask.Values.Where(p => p.OperateType != DBOperateType.Delete && p.MouldId == mouldId).ToList();
        }

        public List<ProductionTask> GetMoudleAbountTask(double mouldBarId, DateTime start, DateTime end)
        {
            // Same mould bar filter as GetMoudleBarAbountTask, narrowed to tasks whose span meets
            // start..end.
            return DicAllProdTask.Values.Where(p => p.OperateType != DBOperateType.Delete && p.MouldBarId == mouldBarId
            && p.EndTime.GreaterEqual(start) && p.StartTime.LessEqual(end)).ToList();
        }
        /// <summary>
        /// 临时定义接口old
        /// </summary>
        /// <param name="oldSubResBarIds"></param>
        /// <returns></returns>
        public List<ProductionTask> GetSubResBarAbountTasks(List<double> oldSubResBarIds)
        {
            // A null ID list yields an empty list; an empty ID list also matches nothing.
            if (oldSubResBarIds == null)
                return new List<ProductionTask>();
            // Only tasks with SubResStrategysId above zero are considered; a task matches if any
            // of its sub-resources has a bar ID in the list.
            return DicAllProdTask.Values.Where(p => p.OperateType != DBOperateType.Delete && p.SubResStrategysId > 0 && p.SubResList.Any(x => oldSubResBarIds.Contains(x.SubResBarId))).ToList();
        }
        /// <summary>
        /// 临时定义接口
        /// </summary>
        /// <param name="oldSubResIds"></param>
        /// <returns></returns>
        public List<ProductionTask> GetSubResAbountTasks(List<double> oldSubResIds)
        {
            if (oldSubResIds == null)
                return new List<ProductionTask>();
            // Same rule as above, matched on SubResId instead of SubResBarId.
            return DicAllProdTask.Values.Where(p => p.OperateType != DBOperateType.Delete && p.SubResStrategysId > 0 && p.SubResList.Any(x => oldSubResIds.Contains(x.SubResId))).ToList();
        }

        /// <summary>
        /// 生成工单任务
        /// </summary>
        /// <param name="productionTaskList"></param>
        /// <param name="flag">新排产计划，旧选择节点分组</param>
        /// <returns></returns>
        public Dictionary<double, List<ProductionTask>> GenOrderTask(List<ProductionTask> productionTaskList, int flag = 0)
        {
            // Builds an order-ID → tasks map whose shape GetProductOrderTasks accepts as its
            // optional lookup.
            var dicOrderTask = new Dictionary<double, List<ProductionTask>>();
            foreach (var task in productionTaskList)
            {
                // A task with active details under two different orders is filed under both keys.
                foreach (var item in task.ActiveDetails)
                {
                    List<ProductionTask> tasks;
                    // flag 0 groups by ProcessTechOrderID; any other value groups by
                    // ProductOrderID.
                    if (flag == 0)
                    {
                        if (!dicOrderTask.TryGetValue(item.ProcessTechOrderID,out tasks))
                        {
                            tasks = new List<ProductionTask>();
                            dicOrderTask[item.ProcessTechOrderID] = tasks;
                        }
                    }
                    else
                    {
                        if (!dicOrderTask.TryGetValue(item.ProductOrderID, out tasks))
                        {
                            tasks = new List<ProductionTask>();
                            dicOrderTask[item.ProductOrderID] = tasks;
                        }
                    }
                    // Several details on the same order still leave one entry for the task in that
                    // order's list.
                    if (!tasks.Contains(task))
                        tasks.Add(task);
                }
            }
            return dicOrderTask;
        }


        #region 查找任务
        /// <summary>
        /// 行事于给定资源设备开始生产时间dt之前的所有工序
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public virtual List<ProductionTask> GetBeforeTasks(double resourceId, DateTime dt)
        {
            // GetResourceProductionTask returns a plain empty List when the resource has no sort,
            // so the as-cast yields null and the method returns an empty list.
            var temp = GetResourceProductionTask(resourceId) as BaseTaskBinarySort<ProductionTaskDetail, ProductionTaskSubRes, ProductionTask>;
            if (temp == null)
                return new List<ProductionTask>();
            // If OperationComparer does not implement ICustomComparer, the as-cast passes null to
            // LocationIndex.
            int index = temp.LocationIndex(dt, temp.OperationComparer as ICustomComparer<ProductionTask, DateTime>);
            // An index of 0 or beyond Count gives an empty list; otherwise the first index tasks
            // in resource order are returned.
            if (index > 0 && index <= temp.Count)
            {
                return temp.Take(index).ToList();
            }
            return new List<ProductionTask>();
        }

        /// <summary>
        /// 查找给定时间以前的工序
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public virtual List<ProductionTask> GetBeforeTasks(DateTime dt)
        {
            // Strictly earlier start times only; Delete-flagged tasks are skipped.
            var temp = DicAllProdTask.Values.Where(x => x.OperateType != DBOperateType.Delete && x.StartTime < dt);
            return temp.ToList();
        }

        /// <summary>
        /// 查找给定资源设备开始时间dt之后的所有工序
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public virtual List<ProductionTask> GetAfterTasks(double resourceId, DateTime dt)
        {
            var temp = GetResourceProductionTask(resourceId) as BaseTaskBinarySort<ProductionTaskDetail, ProductionTaskSubRes, ProductionTask>;
            if (temp == null)
                return new List<ProductionTask>();
            int index = temp.LocationIndex(dt, temp.OperationComparer as ICustomComparer<ProductionTask, DateTime>);
            // Valid indexes run from 0 to Count−1; Skip(index) followed by Take(Count−index)
            // returns every task from the index to the end.
            if (index >= 0 && index < temp.Count)
            {
                return temp.Skip(index).Take(temp.Count - index).ToList();
            }
            return new List<ProductionTask>();
        }

        /// <summary>
        /// 查找给定开始时间dt之后的所有工序
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public virtual List<ProductionTask> GetAfterTasks(DateTime dt)
        {
            // Strictly later start times only; a task starting exactly at dt is in neither this
            // result nor GetBeforeTasks(dt).
            return DicAllProdTask.Values.Where(x => x.OperateType != DBOperateType.Delete && x.StartTime > dt).ToList();
        }

        /// <summary>
        /// 取设备上的任务
        /// </summary>
        /// <param name="resIds"></param>
        /// <returns></returns>
        public List<ProductionTask> GetResourceProductionTask(List<double> resIds)
        {
            // Unlike the single-ID overload, this never triggers a rebuild. Unknown IDs are
            // skipped, and results are concatenated in the order of resIds.
            return resIds.Where(p => DicResProdTask.ContainsKey(p)).SelectMany(p => DicResProdTask[p]).ToList();
        }
        /// <summary>
        /// 取设备上的任务
        /// </summary>
        /// <param name="resId"></param>
        /// <returns></returns>
        public List<ProductionTask> GetResourceProductionTask(double resId)
        {
            // Lazily rebuilds the per-resource sorts when none exist. If no task is visible and on
            // a positive resource, the dictionary stays empty and every call rebuilds again.
            if (DicResProdTask.Count == 0)
                RefreshResProdTask();

            BaseTaskBinarySort<ProductionTaskDetail, ProductionTaskSubRes, ProductionTask> tasks = null;
            if (DicResProdTask.TryGetValue(resId, out tasks))
            {
                // Returns the stored sort itself, not a copy, so changes by the caller change the
                // pool's resource view; GetResourcePreTask and GetResourceNextTask rely on this to
                // cast it back.
                return tasks;
            }
            return new List<ProductionTask>();
        }

        /// <summary>
        /// 取得设备上指定时间前任务并不包含
        /// </summary>
        /// <param name="toStart"></param>
        /// <param name="resId"></param>
        /// <returns></returns>
        public ProductionTask GetResourcePreTask(DateTime toStart, double resId, List<string> excludeIds)
        {
            // A missing resource or an empty sort both give Count 0 and return null, so the cast
            // below only ever sees a stored sort.
            List<ProductionTask> tasks = GetResourceProductionTask(resId);
            if (tasks.Count == 0)
                return null;
            if (excludeIds == null)
            {
                // A null exclude list is replaced with an empty one before GetPreData is called.
                excludeIds = new List<string>();
            }
            BaseTaskBinarySort<ProductionTaskDetail, ProductionTaskSubRes, ProductionTask> resTask = (BaseTaskBinarySort<ProductionTaskDetail, ProductionTaskSubRes, ProductionTask>)tasks;
            var v = resTask.GetPreData(toStart, excludeIds);
            return v;
        }
        /// <summary>
        /// 取得设备上指定时间后任务并不包含
        /// </summary>
        /// <param name="toStart"></param>
        /// <param name="resId"></param>
        /// <returns></returns>
        public ProductionTask GetResourceNextTask(DateTime toStart, double resId, List<string> excludeIds)
        {
            // As in GetResourcePreTask, only a stored non-empty sort reaches the cast.
            List<ProductionTask> tasks = GetResourceProductionTask(resId);
            if (tasks.Count == 0)
                return null;
            BaseTaskBinarySort<ProductionTaskDetail, ProductionTaskSubRes, ProductionTask> resTask = (BaseTaskBinarySort<ProductionTaskDetail, ProductionTaskSubRes, ProductionTask>)tasks;
            // excludeIds is passed through as given, including null; no empty-list substitute is
            // made here.
            var v = resTask.GetNextData(toStart, excludeIds);
            return v;
        }

        /// <summary>
        /// 获取资源上的所有生产任务
        /// </summary>
        /// <param name="resId"></param>
        /// <returns></returns>
        public List<ProductionTask> GetResourceTask(double resId)
        {
            // Returns a fresh empty sort when DicResProdTask is null, for example after
            // ClearMemoryData.
            BaseTaskBinarySort<ProductionTaskDetail, ProductionTaskSubRes, ProductionTask> temp = new BaseTaskBinarySort<ProductionTaskDetail, ProductionTaskSubRes, ProductionTask>();
            if (DicResProdTask == null)
            {
                return temp;
            }
            // A hit returns a copy through ToList, unlike GetResourceProductionTask. A miss
            // returns a new empty list, and no lazy rebuild happens here.
            if (DicResProdTask.TryGetValue(resId, out temp))
            {
                return temp.ToList();
            }
            return new List<ProductionTask>();
        }
        #endregion
        /// <summary>
        /// Removal must use the task's current ResourceID before task.SetResourceTime changes it;
        /// reversing the order would look for the task on the new resource and leave it on the old
        /// one.
        /// </summary>
        public void SetResourceTime(ProductionTask task, double newResId, DateTime actualTime, DateTime productionEndTime)
        {
            // 先删除原来资源上的任务
            RemoveResTask(task, task.ResourceID);

            // 设置新的开始时间，设备id
            task.SetResourceTime(newResId, actualTime, productionEndTime);
            // 如果可视，加入新的资源任务表
            AddResTask(task, newResId);

            // newResId is passed explicitly to AddResTask, so the add does not depend on what
            // task.SetResourceTime did to ResourceID. An invisible task is not added.
            DebugTaskCount();
        }

        public void SetVisible(ProductionTask task, bool visible)
        {
            // No-op when visibility is unchanged, so repeated calls do not add the task twice.
            if (task.IsVisible == visible)
                return;
            // A task belongs in a resource sort only when it is visible and not flagged Delete.
            // Comparing that state before and after decides whether to add, remove or do nothing;
            // a Delete-flagged task made visible stays out.
            bool wasVisible = task.IsVisible && task.OperateType != DBOperateType.Delete;
            task.SetVisible(visible);
            bool isVisible = task.IsVisible && task.OperateType != DBOperateType.Delete;

            if (isVisible && !wasVisible)
            {
                // 从不显示变为显示
                AddResTask(task, task.ResourceID);
            }
            else if (wasVisible && !isVisible)
            {
                // 从显示变为不显示
                RemoveResTask(task, task.ResourceID);
            }
        }

        public void SetOperateType(ProductionTask task, DBOperateType operateType)
        {
            // Same membership rule as SetVisible, driven by the operate type. For example, a
            // visible task moving from Insert to Delete is removed from its resource, and moving
            // back adds it again.
            if (task.OperateType == operateType)
                return;

            bool wasVisible = task.IsVisible && task.OperateType != DBOperateType.Delete;
            task.SetOperateType(operateType);
            bool isVisible = task.IsVisible && task.OperateType != DBOperateType.Delete;

            if (isVisible && !wasVisible)
            {
                // 从不显示变为显示
                AddResTask(task, task.ResourceID);
            }
            else if (wasVisible && !isVisible)
            {
                // 从显示变为不显示
                RemoveResTask(task, task.ResourceID);
            }
        }

        /// <summary>
        /// 刷新资源上所有的排产任务
        /// </summary>
        public void RefreshResProdTask()
        {
            // Rebuilds from scratch. It handles the null left by ClearMemoryData but still needs
            // DicAllProdTask to be loaded.
            if (DicResProdTask == null)
                DicResProdTask = new Dictionary<double, BaseTaskBinarySort<ProductionTaskDetail, ProductionTaskSubRes, ProductionTask>>();
            DicResProdTask.Clear();
            // Only visible, non-deleted tasks are grouped by resource. Each group is sorted by
            // ProductionStartTime before AddRange, so each sort starts in start-time order.
            var groupList = DicAllProdTask.Values.Where(p => p.IsVisible && p.OperateType != DBOperateType.Delete).GroupBy(p => p.ResourceID).ToList();
            foreach (var item in groupList)
            {
                var resProdTask = GetResProdTask(item.Key);
                // Groups whose resource ID is zero or below get a null sort and are dropped.
                if (resProdTask != null)
                    resProdTask.AddRange(item.OrderBy(p => p.ProductionStartTime).ToList());
            }

            DebugTaskCount();
        }

        /// <summary>
        /// Returns null for resource IDs of zero or below. Otherwise it returns the existing sort,
        /// or creates and registers one that carries the pool's current comparers.
        /// </summary>
        protected BaseTaskBinarySort<ProductionTaskDetail, ProductionTaskSubRes, ProductionTask> GetResProdTask(double resId)
        {
            BaseTaskBinarySort<ProductionTaskDetail, ProductionTaskSubRes, ProductionTask> tasks = null;
            if (resId <= 0)
                return tasks;
            if (!DicResProdTask.TryGetValue(resId, out tasks))
            {
                tasks = new BaseTaskBinarySort<ProductionTaskDetail, ProductionTaskSubRes, ProductionTask>();
                tasks.OperationComparer = OperationComparer;
                tasks.PreComparer = PreComparer;
                tasks.NextComparer = NextComparer;
                DicResProdTask[resId] = tasks;
            }
            return tasks;
        }

        /// <summary>
        /// 添加一个任务到设备资源上面,不能用来移动任务
        /// </summary>
        /// <param name="task"></param>
        protected void AddResTask(ProductionTask task, double resId)
        {
            // Only visibility is checked here, not the Delete flag; SetVisible and SetOperateType
            // apply that check before calling.
            if (!task.IsVisible) return;
            //task.ResourceID 这个属性设置的时候会同时设置task的开始时间属性
            //如果开始时间发生变化会产生重排同一设备上的生产任务集的结果（太多排序）
            //所以，不能用task的 ResourceID属性
            var tasks = GetResProdTask(resId);
            if (tasks != null)
            {
                tasks.Add(task);
            }
        }

        /// <summary>
        /// 从设备资源清楚掉一个任务
        /// </summary>
        /// <param name="task"></param>
        protected void RemoveResTask(ProductionTask task, double resId)
        {
            // Going through GetResProdTask means removing from a resource with no sort yet creates
            // an empty sort for it as a side effect.
            var tasks = GetResProdTask(resId);
            if (tasks != null)
            {
                tasks.Remove(task);
            }
        }

        /// <summary>
        /// Drops every reference so the data can be reclaimed. Afterwards, LoadProductionTask with
        /// a refresh recreates DicResProdTask, but the comparers stay null until reassigned, and
        /// new per-resource sorts pick up those nulls.
        /// </summary>
        public virtual void ClearMemoryData()
        {
            if (DicAllProdTask != null) DicAllProdTask.Clear();
            DicAllProdTask = null;
            if (DicResProdTask != null) DicResProdTask.Clear();
            DicResProdTask = null;
            if (TaskGraphRelation != null) TaskGraphRelation.ClearMemoryData();
            TaskGraphRelation = null;
            OperationComparer = null;
            PreComparer = null;
            NextComparer = null;
            DicAllFacility = null;
        }
    }
}
