/*
 * Tracks the step numbering of scheduled jobs during a simulation run in three collections: locked
 * initial steps, optimized steps numbered upward from 1 through StepQty, and unscheduled steps
 * keyed by task id, whose StepIds are mostly placed below the current smallest one. Steps are
 * built from a JobSolution or a Job by CreateJobStep, which copies resource, times, mould bar and
 * sub-resource bars resolved through Sim.SubResPool. The reset methods move steps out of the
 * optimized list into the unscheduled dictionary and then renumber the optimized list from 1.
 * SetOptimizationTaskId must run before CanOptimizationTaskId or LockProductionTask, which read
 * that set. StepBreakHandle latches an end flag when an executed-step limit or a matching order
 * code is reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.SubResources.ViewModel;
using CYVIVO.Core;

namespace CYVIVO.APS.Simulations.Solver
{
    /// <summary>
    /// 作业长度管理器
    /// </summary>
    public class JobStepManager
    {
        /// <summary>
        ///  按时点排序后的已锁作业
        /// </summary>
        public List<JobStep> InitJobList { get; protected set; }
        /// <summary>
        ///  已排产的作业
        /// </summary>
        public List<JobStep> OptimizationJobList { get; protected set; }
        /// <summary>
        ///  未排作业
        /// </summary>
        public Dictionary<string, JobStep> UnOptimizationJobDic { get; protected set; }
        /// <summary>
        /// 可优化 id 集合
        /// </summary>
        protected HashSet<string> AllOptimizationTaskId { get; set; }
        /// <summary>
        /// 被锁定生产任务生产任务
        /// </summary>
        protected List<ProductionTask> LockedTaskList { get; set; }
        /// <summary>
        /// 仿真数据集
        /// </summary>
        public Simulation Sim { get; set; }
        /// <summary>
        /// 已排的最大步长
        /// </summary>
        public int StepQty { get; set; }
        /// <summary>
        /// 已显示最大步长
        /// </summary>
        public int ShowStep { get; set; }
        /// <summary>
        /// 步长截断控制器
        /// </summary>
        public StepBreakHandle StepBreakHandle { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public JobStepManager(Simulation sim, StepBreakHandle stepBreakHandle = null)
        {
            // StepQty starts at 1 so the first unlocked step added gets StepId 1; the break handle
            // may be left null.
            Sim = sim;
            InitJobList = new List<JobStep>();
            OptimizationJobList = new List<JobStep>();
            UnOptimizationJobDic = new Dictionary<string, JobStep>();
            this.StepQty = 1;
            this.StepBreakHandle = stepBreakHandle;
        }
        /// <summary>
        /// 获取工序对于的 TaskId
        /// </summary>
        /// <param name="proDetailIndex"></param>
        /// <returns></returns>
        public List<string> GetTaskIdsByDetailIndex(int proDetailIndex)
        {
            // The locked InitJobList is not searched, and Distinct drops a task id that appears in
            // both the optimized list and the unscheduled dictionary.
            var taskids = OptimizationJobList.Where(p => p.ProjectDetailIndex == proDetailIndex).Select(p => p.TaskId).ToList();
            taskids.AddRange(UnOptimizationJobDic.Values.Where(p => p.ProjectDetailIndex == proDetailIndex).Select(p => p.TaskId));
            return taskids.Distinct().ToList();
        }
        /// <summary>
        /// 初始化已锁定的长度
        /// </summary>

        public void InitLockJobStep(List<JobSolution> jobSolutions)
        {
            // Each solution goes through AddJobSolution with isInit true, so it lands in
            // InitJobList as locked and StepQty does not advance.
            foreach (JobSolution js in jobSolutions)
            {
                AddJobSolution(js, true);
            }
        }
        /// <summary>
        ///  添加一个需要过滤的排产作业
        /// </summary>
        public JobStep AddUnOptimizationJobStep(JobSolution js, bool isSwitchDirection, int proDetailIndex)
        {
            JobStep jobStep = null;
            // No unscheduled step is reused here, so a fresh JobStep is built, and the dictionary
            // Add below throws if the task id is already present.
            jobStep = CreateJobStep(js);
            return AddUnOptimizationJobStep(jobStep, isSwitchDirection, proDetailIndex);
        }
        /// <summary>
        /// 切换未排状态
        /// </summary>
        /// <param name="job"></param>
        public JobStep SwitchUnOptimizationJobStep(Job job)
        {
            JobStep jobstep = null;
            // When the job is not in the dictionary the out value stays null and null is returned.
            if (UnOptimizationJobDic.TryGetValue(job.ID, out jobstep))
            {
                jobstep.ReScheduling = false;
                // The entry is removed first so the re-add below does not hit a duplicate key, and
                // the step is then placed again as a direction switch.
                UnOptimizationJobDic.Remove(job.ID);
                jobstep = AddUnOptimizationJobStep(jobstep, true, jobstep.ProjectDetailIndex);
            }
            return jobstep;
        }
        /// <summary>
        /// 添加未排长度作业
        /// </summary>
        private JobStep AddUnOptimizationJobStep(JobStep jobStep, bool isSwitchDirection, int proDetailIndex)
        {
            int stepId = -1;
            if (isSwitchDirection)
            {
                // For a direction switch the step is inserted right after the highest step of the
                // same detail index: e.g. that group holds StepIds 5 and 7 and other steps hold 8
                // and 9, so maxStep is 7, the new step gets 8 and the others shift to 9 and 10.
                if (UnOptimizationJobDic.Values.Any(p => p.ProjectDetailIndex == proDetailIndex))
                {
                    int maxStep = UnOptimizationJobDic.Values.Where(p => p.ProjectDetailIndex == proDetailIndex).Max(p => p.StepId);
                    stepId = maxStep + 1;
                    UnOptimizationJobDic.Values.Where(p => p.StepId > maxStep).ForEach(p => p.StepId += 1);
                }
            }
            // -1 marks that no slot was found, either because this is not a direction switch or
            // because no unscheduled step shares the detail index.
            if (stepId == -1)
            {
                if (UnOptimizationJobDic.Count > 0)
                {
                    // New steps go just before the smallest existing one, e.g. a minimum of 4
                    // gives 3; with an empty dictionary the current StepQty is used.
                    int minStep = UnOptimizationJobDic.Values.Min(p => p.StepId);
                    stepId = minStep - 1;
                }
                else
                {
                    stepId = this.StepQty;
                }
            }
            jobStep.StepId = stepId;
            jobStep.OperateType = DBOperateType.UPDATE;
            jobStep.IsSwitchDirection = isSwitchDirection;
            UnOptimizationJobDic.Add(jobStep.TaskId, jobStep);
            return jobStep;
        }


        /// <summary>
        /// 已优化长度显示到当前值
        /// </summary>
        public void OptimizationJobToShowStep()
        {
            // ShowStep becomes the largest StepId of the optimized list; an empty list leaves it
            // unchanged. IsUnOptimizationJob and ChangeJobStepToUnOptimization use it as a count
            // of leading list entries.
            if (OptimizationJobList.IsNotEmpty())
                ShowStep = OptimizationJobList.Max(p => p.StepId);
        }
        /// <summary>
        /// 添加未排长度作业
        /// </summary>
        /// <param name="jobs"></param>
        public List<JobStep> AppendUnOptimizationJobStep(List<Job> jobs)
        {
            List<JobStep> appendJobSteps = new List<JobStep>();

            // The base is the total count of all three collections, e.g. 2 locked, 3 optimized and
            // 1 unscheduled give 6, so appended jobs get 7, 8 and so on.
            int appendStepId = this.InitJobList.Count + this.OptimizationJobList.Count + this.UnOptimizationJobDic.Count;
            foreach (Job job in jobs)
            {
                JobStep jobStep = null;
                // Jobs already unscheduled are skipped and are not part of the returned list.
                if (!this.UnOptimizationJobDic.TryGetValue(job.ID, out jobStep))
                {
                    jobStep = CreateJobStep(job);
                    // The chained assignment advances appendStepId so each new step takes the next
                    // number.
                    jobStep.StepId = appendStepId = appendStepId + 1;
                    jobStep.OperateType = DBOperateType.CREATE;
                    this.UnOptimizationJobDic.Add(jobStep.TaskId, jobStep);

                    appendJobSteps.Add(jobStep);
                }
            }
            return appendJobSteps;
        }
        /// <summary>
        ///  添加一个需要优化的排产作业
        /// </summary>
        public JobStep AddJobSolution(JobSolution js, bool isInit = false)
        {
            // Outside initialization an existing unscheduled step for the same id is reused and
            // taken out of the dictionary, so the job moves from unscheduled to scheduled.
            JobStep jobStep = CreateJobStep(js, !isInit);
            jobStep.StepId = this.StepQty;
            // Init steps and jobs already set up count as locked.
            jobStep.IsLocked = isInit || js.Job.IsSetUp;
            jobStep.OperateType = DBOperateType.UPDATE;
            // A locked step that is not an init step is returned but kept in neither list.
            if (isInit)
                this.InitJobList.Add(jobStep);
            else if (!jobStep.IsLocked)
                this.OptimizationJobList.Add(jobStep);
            // Only unlocked steps advance StepQty, so a locked step shares its StepId with the
            // next step added, e.g. StepQty 4 gives a locked step 4 and the following unlocked
            // step also 4.
            if (!jobStep.IsLocked)
                this.StepQty++;
            return jobStep;
        }

        /// <summary>
        /// 根据 OptimizationJobList 当前显示状态 更新 Opstep
        /// </summary>
        public void UpdateOptimizationStepQty()
        {
            // Renumbers by list position, 1 to n, leaving StepQty at n+1 for the next addition.
            this.StepQty = 1;
            this.OptimizationJobList.ForEach(p => p.StepId = this.StepQty++);
        }

        /// <summary>
        ///  重新排程 需要转移到 UnJobStep 中
        /// </summary>
        public JobStep ResetJobSolution(JobSolution js)
        {
            // Unlike AddJobSolution, this never reuses an unscheduled step and adds the step to
            // the optimized list even when it is locked; its RESET type is what
            // ResetSchedulingByTaskStatus and ChangeJobStepToUnOptimization check for.
            JobStep jobStep = CreateJobStep(js);
            jobStep.StepId = this.StepQty;
            jobStep.OperateType = DBOperateType.RESET;
            this.OptimizationJobList.Add(jobStep);
            if (!jobStep.IsLocked)
                this.StepQty++;
            return jobStep;
        }
        /// <summary>
        /// 是否为不可优化的
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public bool IsUnOptimizationJob(string taskId)
        {
            // A task counts as unscheduled if it sits in the dictionary or lies past the first
            // ShowStep positions of the optimized list, e.g. ShowStep 3 and five entries make
            // indexes 3 and 4 unscheduled.
            bool isUn = UnOptimizationJobDic.ContainsKey(taskId);
            if (!isUn)
            {
                isUn = OptimizationJobList.Skip(this.ShowStep).Any(p => p.TaskId == taskId);
            }
            return isUn;
        }
        /// <summary>
        /// 设置所有可优化
        /// </summary>
        /// <param name="taskIds"></param>
        public void SetOptimizationTaskId(IEnumerable<string> taskIds)
        {
            // Replaces any earlier set with a new one built from the given ids.
            this.AllOptimizationTaskId = new HashSet<string>(taskIds);
        }
        /// <summary>
        /// 是否可优化的
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public bool CanOptimizationTaskId(string taskId)
        {
            // Needs SetOptimizationTaskId to have run first, since the set starts out null.
            return this.AllOptimizationTaskId.Contains(taskId);
        }
        #region  core function
        /// <summary>
        /// 创建作业作业步长
        /// </summary>
        protected JobStep CreateJobStep(JobSolution js, bool useUnOpJobStep = false)
        {
            JobStep jobStep = null;
            // When reuse is requested the existing unscheduled object is taken over, its
            // ReScheduling flag cleared and its dictionary entry removed; all fields below are
            // then overwritten.
            if (useUnOpJobStep && UnOptimizationJobDic.TryGetValue(js.ID, out jobStep))
            {
                jobStep.ReScheduling = false;
                UnOptimizationJobDic.Remove(js.ID);
            }
            if (jobStep == null)
            {
                jobStep = new JobStep();
            }
            jobStep.TaskId = js.ID;
            jobStep.ResourceId = js.ToResID;
            jobStep.StartTime = js.ToProductStartTime;
            jobStep.EndTime = js.ToProductEndTime;
            jobStep.IsLocked = js.Job.IsSetUp;
            jobStep.IsReverse = js.Job.IsReverse;
            // The detail index is always reset to 0 here, whatever the step held before.
            jobStep.ProjectDetailIndex = 0;
            jobStep.MouldBarId = js.MouldBarID;
            jobStep.MouldBarCode = js.MouldBarCode;
            jobStep.SubResStrategyId = js.SubResStrategyId;
            jobStep.SubResList = new List<JobSubRes>();
            foreach (var subResBarId in js.SubResBarIdList)
            {
                // Bar ids of zero or below are skipped and get no sub-resource entry.
                if (subResBarId <= 0)
                {
                    continue;
                }
                var subResBarInfo = Sim.SubResPool.GetSubResourceBar(subResBarId);
                var jobSubRes = new JobSubRes();
                jobSubRes.SubResBarId = subResBarId;
                jobSubRes.SubResBarCode = subResBarInfo.Code;
                jobSubRes.SubResId = subResBarInfo.SubResourceId;
                jobStep.SubResList.Add(jobSubRes);
            }
            return jobStep;
        }
        /// <summary>
        /// 创建作业作业步长
        /// </summary>
        protected JobStep CreateJobStep(Job job)
        {
            // Always builds a new step from the job's current values and never looks at the
            // unscheduled dictionary.
            JobStep jobStep = new JobStep();
            jobStep.TaskId = job.ID;
            jobStep.ResourceId = job.ResourceID;
            jobStep.StartTime = job.ProductionStartTime;
            jobStep.EndTime = job.ProductionEndTime;
            jobStep.IsLocked = job.IsSetUp;
            jobStep.IsReverse = job.IsReverse;
            jobStep.ProjectDetailIndex = 0;
            jobStep.MouldBarId = job.MouldBarId;
            jobStep.MouldBarCode = job.MouldBarCode;
            jobStep.SubResStrategyId = job.SubResStrategysId;
            jobStep.SubResList = new List<JobSubRes>();
            foreach (var subResBarId in job.GetSubResBarIdList())
            {
                if (subResBarId <= 0)
                {
                    continue;
                }
                var subResBarInfo = Sim.SubResPool.GetSubResourceBar(subResBarId);
                var jobSubRes = new JobSubRes();
                jobSubRes.SubResBarId = subResBarId;
                jobSubRes.SubResBarCode = subResBarInfo.Code;
                jobSubRes.SubResId = subResBarInfo.SubResourceId;
                jobStep.SubResList.Add(jobSubRes);
            }
            return jobStep;
        }

        /// <summary>
        /// 将被移动的长度修改为非优化长度
        /// </summary>
        public void ChangeJobStepToUnOptimization(List<ProductionTask> moveTasks)
        {
            // Null or empty input leaves every step unchanged.
            if (moveTasks.IsNullOrEmpty())
            {
                return;
            }
            // When a task id occurs more than once, the last occurrence wins.
            var moveDic = moveTasks.GroupBy(p => p.ID).ToDictionary(p => p.Key, p => p.Last());
            // Only the first ShowStep entries are updated, that is the part of the list already
            // shown.
            for (int i = 0; i < this.OptimizationJobList.Count && i < this.ShowStep; i++)
            {
                var jobStep = this.OptimizationJobList[i];
                // Steps created by ResetJobSolution keep their values.
                if (jobStep.OperateType == DBOperateType.RESET)
                {
                    continue;
                }
                ProductionTask task = null;
                if (moveDic.TryGetValue(jobStep.TaskId, out task))
                {
                    jobStep.ResourceId = task.ResourceID;
                    jobStep.StartTime = task.ProductionStartTime;
                    jobStep.EndTime = task.ProductionEndTime;
                    jobStep.MouldBarId = task.MouldBarId;
                    jobStep.MouldBarCode = task.MouldBarCode;
                    jobStep.SubResStrategyId = task.SubResStrategysId;
                    // Changed marks the step as carrying moved values; the sub-resource list is
                    // rebuilt from the task, with SubResId taken from the task item and only the
                    // bar code looked up in the pool.
                    jobStep.Changed = true;
                    jobStep.SubResList = new List<JobSubRes>();
                    foreach (var item in task.SubResList)
                    {
                        var subResBarInfo = Sim.SubResPool.GetSubResourceBar(item.SubResBarId);
                        var jobSubRes = new JobSubRes();
                        jobSubRes.SubResId = item.SubResId;
                        jobSubRes.SubResBarId = item.SubResBarId;
                        jobSubRes.SubResBarCode = subResBarInfo.Code;
                        jobStep.SubResList.Add(jobSubRes);
                    }
                }
            }
        }
        /// <summary>
        /// 重置排程状态
        /// </summary>
        /// <param name="resetTasks"></param>
        public void ResetScheduling(List<Tuple<string, DBOperateType>> resetTasks)
        {
            if (resetTasks.IsNullOrEmpty())
            {
                return;
            }
            // When no item has RESET status, all listed steps are simply moved by id; otherwise
            // status decides per item.
            if (resetTasks.All(p => p.Item2 != DBOperateType.RESET))
            {
                var resetTasksIds = new HashSet<string>(resetTasks.Select(p => p.Item1));
                ResetSchedulingByTaskIds(resetTasksIds);
            }
            else
            {
                ResetSchedulingByTaskStatus(resetTasks);
            }
            // Renumbers the remaining optimized steps 1 to n so no gaps are left by the removals.
            this.StepQty = 1;
            this.OptimizationJobList.ForEach(p => p.StepId = this.StepQty++);
        }
        /// <summary>
        /// ResetTask 都是直接排的 直接移除所有关于 taskIds 的作业
        /// </summary>
        /// <param name="taskIds"></param>
        private void ResetSchedulingByTaskIds(HashSet<string> taskIds)
        {
            // Walking backward keeps unvisited indexes valid while TransferUnOptimizationJobStep
            // removes entries.
            for (int i = this.OptimizationJobList.Count - 1; i >= 0; i--)
            {
                var jobStep = this.OptimizationJobList[i];
                if (taskIds.Contains(jobStep.TaskId))
                {
                    TransferUnOptimizationJobStep(this.OptimizationJobList[i]);
                    // Removing the id ends the search for it, so if a task appears twice only its
                    // last entry moves; the loop stops once every id is handled.
                    taskIds.Remove(jobStep.TaskId);
                }
                if (taskIds.Count == 0)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// 当传入的排程任务出现重排状态则所有重排的任务需要移除,正排或者倒排则仅需要移除当前任务
        /// </summary>
        /// <param name="resetTasks"></param>
        private void ResetSchedulingByTaskStatus(List<Tuple<string, DBOperateType>> resetTasks)
        {
            // Snapshot of RESET steps keyed by task id, taken before any removal; ToDictionary
            // throws if two RESET steps share a task id.
            var resetDic = this.OptimizationJobList.Where(p => p.OperateType == DBOperateType.RESET).ToDictionary(p => p.TaskId);

            foreach (var item in resetTasks)
            {
                if (item.Item2 != DBOperateType.RESET)
                {
                    // A non-RESET item moves only the last optimized step with that task id.
                    for (int i = this.OptimizationJobList.Count - 1; i >= 0; i--)
                    {
                        var jobStep = this.OptimizationJobList[i];
                        if (item.Item1 == jobStep.TaskId)
                        {
                            TransferUnOptimizationJobStep(jobStep);
                            break;
                        }
                    }
                }
                else
                {
                    JobStep unJobStep = null;
                    // A RESET item acts only when its task is already unscheduled and carries a
                    // CancelPlanTaskId; every unscheduled step sharing that id is then reprocessed
                    // in StepId order.
                    if (this.UnOptimizationJobDic.TryGetValue(item.Item1, out unJobStep) && unJobStep.CancelPlanTaskId.IsNotEmpty())
                    {
                        var relJobSteps = this.UnOptimizationJobDic.Values.Where(x => x.CancelPlanTaskId == unJobStep.CancelPlanTaskId).OrderBy(x => x.StepId).ToList();
                        foreach (var relJobStep in relJobSteps)
                        {
                            JobStep opJobStep = null;
                            if (resetDic.TryGetValue(relJobStep.TaskId, out opJobStep))
                            {
                                // A related step still sitting in the optimized list as a RESET
                                // step is removed from that list.
                                this.OptimizationJobList.RemoveAll(p => p.TaskId == relJobStep.TaskId);
                            }

                            // Each step gets one less than the current minimum, which includes the
                            // steps just renumbered, so steps with StepIds 5, 6, 7 become 4, 3, 2
                            // and their order is reversed.
                            int newStepid = -1;
                            if (this.UnOptimizationJobDic.Count > 0)
                            {
                                int minStepid = this.UnOptimizationJobDic.Values.Min(p => p.StepId);
                                newStepid = minStepid - 1;
                            }
                            else
                            {
                                newStepid = this.StepQty;
                            }
                            relJobStep.StepId = newStepid;
                            relJobStep.IsSwitchDirection = false;
                            // Clearing CancelPlanTaskId detaches the step from its group so a
                            // later item of the same group finds nothing to do.
                            relJobStep.CancelPlanTaskId = string.Empty;
                            relJobStep.OperateType = DBOperateType.UPDATE;

                        }
                    }
                }
            }
        }
        /// <summary>
        /// 将指定的长度节点从已排列表移动到 未排程节点处
        /// </summary>
        /// <param name="jobStep"></param>
        protected JobStep TransferUnOptimizationJobStep(JobStep jobStep)
        {
            // Removal is by reference, so only this exact object leaves the list.
            this.OptimizationJobList.Remove(jobStep);
            // ReScheduling marks steps moved back by a reset; CreateJobStep and
            // SwitchUnOptimizationJobStep clear it again.
            jobStep.ReScheduling = true;
            int stepId = -1;
            if (this.UnOptimizationJobDic.Count > 0)
            {
                int minStepid = this.UnOptimizationJobDic.Values.Min(p => p.StepId);
                stepId = minStepid - 1;
            }
            else
            {
                stepId = this.StepQty;
            }
            jobStep.StepId = stepId;
            jobStep.OperateType = DBOperateType.UPDATE;
            // Throws if the task id is already unscheduled.
            this.UnOptimizationJobDic.Add(jobStep.TaskId, jobStep);
            return jobStep;
        }
        #endregion
        #region  锁住 与 解锁部分 生产任务 和 子资源任务
        /// <summary>
        /// 锁住 生产任务
        /// </summary>
        /// <param name="sim">sim 环境</param>
        public void LockProductionTask(Simulation sim)
        {
            // Visible, writable tasks outside the optimization set are locked by clearing
            // IsAuthorized; the list is kept so unlocking restores exactly these tasks.
            this.LockedTaskList = sim.DicAllProdTask.Values.Where(p => p.IsVisible && !p.IsReadonly && !this.AllOptimizationTaskId.Contains(p.ID)).ToList();
            this.LockedTaskList.ForEach(p => p.IsAuthorized = false);
        }
        /// <summary>
        /// 解锁 生产任务
        /// </summary>
        /// <param name="sim">sim 环境</param>
        public void UnLockProductionTask(Simulation sim)
        {
            // LockProductionTask must have run first, since LockedTaskList is only filled there.
            this.LockedTaskList.ForEach(p => p.IsAuthorized = true);
        }

        #endregion
        /// <summary>
        /// 清除内存数据
        /// </summary>
        public virtual void ClearMemoryData()
        {
            // Every collection and reference is nulled, so after this call most methods of the
            // instance throw.
            if (this.InitJobList != null)
            {
                this.InitJobList.Clear();
                this.InitJobList = null;
            }
            if (this.OptimizationJobList != null)
            {
                this.OptimizationJobList.Clear();
                this.OptimizationJobList = null;
            }
            if (this.UnOptimizationJobDic != null)
            {
                this.UnOptimizationJobDic.Clear();
                this.UnOptimizationJobDic = null;
            }
            if (this.AllOptimizationTaskId != null)
            {
                this.AllOptimizationTaskId.Clear();
                this.AllOptimizationTaskId = null;
            }
            if (this.LockedTaskList != null)
            {
                this.LockedTaskList.Clear();
                this.LockedTaskList = null;
            }
            this.Sim = null;
            this.StepBreakHandle = null;
        }
    }
    /// <summary>
    /// 截断控制器
    /// </summary>
    public class StepBreakHandle
    {
        public StepBreakHandle()
        {
            // int.MaxValue means no step limit until BreakStep is set.
            this.BreakStep = int.MaxValue;
            this.ExecutedStep = 0;
            ResetStatus(false);
        }
        /// <summary>
        /// 截断订单编码
        /// </summary>
        public string BreakOrderCode { get; set; }
        /// <summary>
        /// 希望截断的步长
        /// </summary>
        public int BreakStep { get; set; }
        /// <summary>
        /// 已经执行步长
        /// </summary>
        public int ExecutedStep { get; protected set; }
        /// <summary>
        /// 是否停止求解
        /// </summary>
        public bool IsEnd
        {
            get
            {
                // True when either the step limit or the order code has been reached.
                return (this.ExecutedStepEnd || this.BreakOrderCodeEnd);
            }
        }
        /// <summary>
        /// 是否已经超过截断步长
        /// </summary>
        private bool ExecutedStepEnd;
        /// <summary>
        /// 是否到达了截断订单
        /// </summary>
        private bool BreakOrderCodeEnd;
        /// <summary>
        /// 是否可以停止计算
        /// </summary>
        /// <param name="solvingJobList"></param>
        /// <returns></returns>
        public bool CanBreak(List<Job> solvingJobList)
        {
            // The end state latches: once set it is returned at once until ResetStatus clears it.
            if (this.IsEnd)
            {
                return IsEnd;
            }
            // Matching is by substring on the plan number or on any active detail's product order
            // or process tech order code; an empty BreakOrderCode turns this check off.
            if (!string.IsNullOrEmpty(BreakOrderCode) && solvingJobList.Any(m => m.PlanNo.Contains(BreakOrderCode) || m.ActiveDetails.Any(d => d.ProductOrderCode.Contains(BreakOrderCode) || d.ProcessTechOrderCode.Contains(BreakOrderCode))))
            {
                this.BreakOrderCodeEnd = true;
                return IsEnd;
            }
            // The limit is inclusive, e.g. BreakStep 100 ends once ExecutedStep reaches 100.
            if (ExecutedStep >= BreakStep)
            {
                this.ExecutedStepEnd = true;
                return IsEnd;
            }
            return false;
        }
        /// <summary>
        /// 记录已经执行的步长
        /// </summary>
        /// <param name="stepNum"></param>
        public void RecordExecutedStep(int stepNum)
        {
            // Step counts add up across calls and are never reset by ResetStatus.
            this.ExecutedStep += stepNum;
        }
        /// <summary>
        /// 判断是否可以暂停计算
        /// </summary>
        /// <returns></returns>
        public bool CanPause()
        {
            // Only an order-code stop counts as a pause; reaching the step limit does not.
            return this.BreakOrderCodeEnd;
        }
        /// <summary>
        ///  重置值
        /// </summary>
        public void ResetStatus(bool isEnd = false)
        {
            // Passing true forces both end flags on, so IsEnd becomes true without a check.
            BreakOrderCodeEnd = isEnd;
            ExecutedStepEnd = isEnd;
        }
    }
}
