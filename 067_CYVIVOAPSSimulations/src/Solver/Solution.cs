/*
 * Runs one scheduling pass over a simulation's jobs and records where each job is placed on a
 * resource. InitData builds the start context and the handler configuration. Solve then locks the
 * jobs that are out of scope, wraps jobs that are already placed, and splits the rest into one
 * ordered group per scheme detail. Each group goes through AllocatingJob, which asks the pluggable
 * handlers for usable time segments, candidate solutions and a final choice. Adding or removing a
 * solution updates the resource-loading handlers and recomputes the changeover time at the ends of
 * neighbouring solutions. When a step-break handler stops a run, ContinueSolve resumes it; a job
 * that cannot be placed anywhere aborts the run with NoneResToSetException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.APS.Common.Expressions;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.SchemeProjects;
using CYVIVO.APS.Simulations.Solver.ConstraintResource;
using CYVIVO.APS.Simulations.Solver.Interfaces;
using CYVIVO.APS.Simulations.Solver.RuleAlgorithm;
using CYVIVO.Common;

namespace CYVIVO.APS.Simulations.Solver
{
    /// <summary>
    /// Holds the per-run scheduling state. SchProjectDetailModel, InterfaceConfigDetail,
    /// CurrentSolveJobs and DicCurrentSolveJob are reassigned for each scheme detail group before
    /// AllocatingJob runs. The handlers receive this instance as their first argument and read
    /// these members from it.
    /// </summary>
    public class Solution
    {
        public Simulation Sim { get; protected set; }

        /// <summary>
        /// Solve projects the IDs of these facilities into the resource list handed to
        /// GetSpecifiedRange, so the caller must set it before Solve.
        /// </summary>
        public List<Facility> LstFas { get; set; }

        /// <summary>
        /// Read live through Sim, so it follows the simulation clock and fails once ClearMemoryData
        /// has nulled Sim.
        /// </summary>
        public DateTime Now
        {
            get { return Sim.DateNow; }
        }

        /// <summary>
        /// Earliest start for jobs whose status is not Unlocked (see GetCanStart). InitData copies
        /// it into JobResultPool, so set it before InitData.
        /// </summary>
        public DateTime ServerNow { get; set; }

        /// <summary>
        /// Earliest start for Unlocked jobs, and the cut-off InitData uses when it collects earlier
        /// tasks per resource; set it before InitData.
        /// </summary>
        public DateTime CanStrat { get; set; }

        public RuleParameter Parameter { get; set; }

        /// <summary>
        /// Passed into the JobFilterController that Solve creates, which narrows the orders in
        /// scope.
        /// </summary>
        public ProductOrderFilterController PoFilterCtrl { get; set; }

        /// <summary>
        /// Created at the start of Solve; ContinueSolve reuses it for ordering, so Solve must have
        /// run on this instance first.
        /// </summary>
        protected JobFilterController JobFilterCtrl { get; set; }

        public JobPool OpJobPool { get; protected set; }

        /// <summary>
        /// The group currently being scheduled. AllocatingJob removes jobs from the list it is
        /// given as they are placed or failed, so this list shrinks during allocation.
        /// </summary>
        public List<Job> CurrentSolveJobs { get; protected set; }

        public List<Job> SolvedJobs { get; protected set; }

        /// <summary>
        /// Jobs that LockRemainJob flagged as set up to keep them in place; their IsSetUp flag is
        /// cleared again at the end of Solve and ContinueSolve.
        /// </summary>
        protected List<Job> LockJobs { get; set; }

        /// <summary>
        /// FailedRelJobs consults this map so that a failure rolls back only those related jobs
        /// that belong to the current group.
        /// </summary>
        public Dictionary<string, Job> DicCurrentSolveJob { get; protected set; }

        public SchemeProjectDetailModel SchProjectDetailModel { get; protected set; }

        public List<IUsableSpace> CurrSpaceConstraints { get; protected set; }

        /// <summary>
        /// Owns the job solutions, the job step manager and the step-break handler given to the
        /// constructor.
        /// </summary>
        public JobSolutionPool JobResultPool { get; protected set; }

        public List<JobSolution> LstJobSolution
        {
            get { return JobResultPool.LstJobSolution; }
        }

        public JobStepManager JobStepManager
        {
            get { return JobResultPool.JobStepManager; }
        }

        public InterfaceScheduleConfig InterfaceConfig { get; protected set; }

        public InterfaceScheduleConfigDetail InterfaceConfigDetail { get; protected set; }

        /// <summary>
        /// IDs of solutions whose changeover bounds SetPreJsPostTime or SetNextJsFrontTime moved;
        /// entries are appended, so an ID can appear more than once.
        /// </summary>
        public List<string> UpdateNextTaskList { get; set; } = new List<string>();

        public List<string> ErrorTaskList { get; set; } = new List<string>();


        /// <summary>
        /// A null stepBreakHandle disables breaking in Solve and AllocatingJob, which test for
        /// null. ContinueSolve calls the handler without that test, so it needs an instance built
        /// with one.
        /// </summary>
        public Solution(Simulation sim, JobPool jobPool, StepBreakHandle stepBreakHandle = null)
        {
            this.Sim = sim;
            this.OpJobPool = jobPool;
            this.JobResultPool = new JobSolutionPool(this.Sim, stepBreakHandle);
        }

        /// <summary>
        /// Must run before Solve, because Solve reads Parameter and InterfaceConfig, and
        /// LockRemainJob uses InterfaceConfig's loading handlers.
        /// </summary>
        public virtual void InitData(InterfaceScheduleManager interfaceManager, RuleParameter rp, bool isAlone)
        {
            this.JobResultPool.ServerNow = this.ServerNow;

            // Groups the visible or locked, non-deleted tasks that end before CanStrat by
            // resource, newest production end first. Example: on resource 5, task A ends at 08:00
            // and task B at 10:00; with CanStrat at 12:00 the entry for 5 is [B, A].
            this.JobResultPool.BeforeTaskDic = this.Sim.DicAllProdTask.Values
                .Where(p => (p.IsVisible || p.Status == TaskPlanStatus.Locked) && p.OperateType != DBOperateType.Delete)
                .Where(p => p.EndTime < this.CanStrat)
                .GroupBy(p => p.ResourceID)
                .ToDictionary(
                    p => p.Key,
                    p => p.OrderByDescending(a => a.ProductionEndTime).ToList()
                );

            this.SolvedJobs = new List<Job>();
            this.Parameter = rp;

            //绑定配置
            this.InterfaceConfig = new InterfaceScheduleConfig();
            // Solve and ContinueSolve index Details by scheme detail position, so the details
            // built here have to line up with ProjectDetailModelList sorted by Seq.
            this.InterfaceConfig.RegisterRuleParameters(interfaceManager, this.Parameter, isAlone);
        }

        /// <summary>
        ///     执行排程。
        /// </summary>
        public virtual void Solve()
        {
            // Solve works in this order: build the filter controller, sort the scheme details, get
            // the ranges and the in-scope task IDs, lock everything outside them, wrap already
            // placed jobs, build one sorted job list per detail, then allocate each list in turn.
            this.JobFilterCtrl = new JobFilterController(this.Sim, this.OpJobPool, this.PoFilterCtrl);
            //【1】计划单及优先级排序
            List<SchemeProjectDetailModel> schProjectDetails = this.Parameter.ProjectDetailModelList.OrderBy(q => q.Seq).ToList();
            // Position m in the Seq-sorted detail list ties together orderFilters[m], jobs[m] and
            // InterfaceConfig.Details[m].
            List<double> specifiedResList = this.LstFas.Select(p => p.ID).ToList();
            HashSet<string> groupOnTaskIds;
            // Returns one filter list per scheme detail and, through groupOnTaskIds, the task IDs
            // in scope; jobs outside that set are locked next so new placements work around them.
            List<List<ProductOrderFilter>> orderFilters =
                this.JobFilterCtrl.GetSpecifiedRange(schProjectDetails, this.Parameter.IsOptimizationGrantPlan, specifiedResList,
                    out groupOnTaskIds);

            //锁定选定资源以外的内存排程
            this.LockJobs = this.LockRemainJob(groupOnTaskIds);

            //封装JobSolution
            this.GenerateJobSolution();

            //无匹配优先级的省计划单排序
            List<List<Job>> jobs = this.GetSortJobs(this.JobFilterCtrl, schProjectDetails, orderFilters);

            //记录排程过程触发替代策略需要重排的计划单
            this.JobResultPool.SetOptimizationTaskId(jobs.SelectMany(p => p).Select(p => p.ID));

            #region 分配计划单

            // 【2】分配计划单
            for (int m = 0; m < jobs.Count; m++)
            {
                //排程方向1正序2倒序,当前计划单的排程策略
                this.SchProjectDetailModel = schProjectDetails[m];
                this.InterfaceConfigDetail = this.InterfaceConfig.Details[m];
                this.JobResultPool.CurrentSchProjectDetailIndex = m;
                // The list assigned here is the one AllocatingJob empties, after any reordering by
                // AdjustJobSequence.
                this.CurrentSolveJobs = jobs[m];

                // An empty group skips the step-break check further down as well.
                if (this.CurrentSolveJobs.Count == 0)
                {
                    continue;
                }

                //按策略调整优先级（预留）
                this.CurrentSolveJobs = this.InterfaceConfigDetail.AdjustingHandle.AdjustJobSequence(this, this.CurrentSolveJobs);
                // ToDictionary throws on a repeated job ID, so each group must hold distinct IDs.
                this.DicCurrentSolveJob = this.CurrentSolveJobs.ToDictionary(p => p.ID);

                //分配计划
                AssignDirection direction = this.SchProjectDetailModel.AssignDirection;
                //排程数据
                List<Job> failedJobs = this.AllocatingJob(this.CurrentSolveJobs, direction);

                //失败转置策略切换方向
                if (this.SchProjectDetailModel.SwitchDirection && failedJobs.IsNotEmpty())
                {
                    // Flips the scheme's configured direction. Only the failed jobs are retried,
                    // reordered for the new direction; jobs placed in the first pass keep their
                    // solutions.
                    direction = this.SchProjectDetailModel.AssignDirection == AssignDirection.Forward ? AssignDirection.Backward : AssignDirection.Forward;
                    //计划单属性排序
                    List<Job> ascendingJobs = this.JobFilterCtrl.GetOrderByJobRelation(failedJobs, direction);

                    //排程数据
                    failedJobs = this.AllocatingJob(ascendingJobs, direction);
                }

                // Any job still unplaced aborts the whole run. Jobs missing from DicAllProdTask
                // are left out of the exception's list. Example: 3 failed jobs, one of them
                // without a production task, gives a message count of 2.
                if (failedJobs.Any())
                {
                    //catch所有无法排程的工单任务
                    List<ProductionTask> prodTasks = failedJobs
                        .Where(p => this.Sim.DicAllProdTask.ContainsKey(p.ID))
                        .Select(p => this.Sim.DicAllProdTask[p.ID])
                        .ToList();

                    string message = $"{direction.ToLabel()}排程找不到可排空间，一共有{prodTasks.Count}个计划任务！，";

                    throw new NoneResToSetException(prodTasks, message);
                }

                // Checks with an empty job list, a break test that does not depend on particular
                // jobs; a true result skips all remaining scheme groups.
                if (this.JobStepManager.StepBreakHandle != null && this.JobStepManager.StepBreakHandle.CanBreak(new List<Job>()))
                {
                    break;
                }
            }

            #endregion

            // Undoes the temporary lock from LockRemainJob, returning those jobs to their earlier
            // IsSetUp value of false.
            this.LockJobs.ForEach(p => p.IsSetUp = false);

            this.ValidateSortList();
        }

        /// <summary>
        ///     【2】分配计划单。
        /// </summary>
        /// <param name="jobList"></param>
        /// <param name="assignDirection"></param>
        protected List<Job> AllocatingJob(List<Job> jobList, AssignDirection assignDirection)
        {
            // Repeats until jobList is empty. Each round picks a batch through ChooseHandle, then
            // tries constraint indices from low to high until every job in the batch is placed at
            // the same index. A batch that fails at every index is rolled back with its related
            // jobs. ChooseJob has to return jobs from jobList, or nothing is removed and the loop
            // makes no progress.
            List<Job> failedJobList = new List<Job>();

            while (jobList.Any())
            {
                //1.注入排程条件
                //3. 选择计划单
                //2.1 、2.2 新建排程方案
                bool validChoose = false;

                //选择优先级最高的，可以连续排程的计划单
                List<Job> chooseJobs = this.InterfaceConfigDetail.ChooseHandle.ChooseJob(this, jobList);

                if (assignDirection == AssignDirection.Forward)
                {
                    // IsReverse records the direction the job was placed in; RemoveJobSolution
                    // later compares it with the scheme's direction.
                    chooseJobs.ForEach(p => p.IsReverse = false);
                }
                else
                {
                    chooseJobs.ForEach(p => p.IsReverse = true);
                }
                
                #region 排程区段

                //empty下的constraint，获取最大，最小
                int min = 0;
                // With no constraint for this direction, min 0 and max -1 leave the index loop
                // empty, so validChoose stays false and the whole batch fails.
                int max = -1;
                // A constraint with no ApplyDirection takes part in both directions.
                List<ConstraintExecuteModel> resConstraints = this.SchProjectDetailModel.ConstraintExecuteList
                    .Where(p => p.ApplyDirection == null || p.ApplyDirection.Value == assignDirection).ToList();

                if (resConstraints.Any())
                {
                    min = resConstraints.Min(a => a.StartIndex);
                    // The loop spans the union of all constraint ranges. Example: constraints
                    // [0..2] and [1..4] give j = 0..4, and at each j GetJobsUseableSpace activates
                    // only the constraints whose range covers j.
                    max = resConstraints.Max(a => a.EndIndex);
                }

                #endregion

                #region 判断组合可用区段

                for (int j = min; j <= max; j++)
                {
                    //n个计划单开始设定，返回每个计划单的起始，结束可用区间
                    Dictionary<string, List<TimeSegment>> dicUsableSpace =
                        this.GetJobsUseableSpace(chooseJobs, assignDirection, j);

                    // Every chosen job needs at least one segment. If the jobs share no scheduling
                    // line, the dictionary is empty, the count is 0, and this index is skipped for
                    // a non-empty batch.
                    if (dicUsableSpace.Count(a => a.Value.Any()) == chooseJobs.Count)
                    {
                        //生成所有的设定方案
                        //通过计算可用区间的资源占用情况来判断
                        int placedCount = 0;
                        foreach (Job chosenJob in chooseJobs)
                        {
                            List<TimeSegment> usableSpaces = null;
                            // A job with no entry is skipped, which leaves placedCount short and
                            // forces a rollback below.
                            if (!dicUsableSpace.TryGetValue(chosenJob.ID, out usableSpaces)) continue;

                            List<JobSolution> lstJobSolution = this.InterfaceConfigDetail.GeneratingHandle.GenerateJobSolutions(this, chosenJob, usableSpaces);

                            // A job with no candidate solutions or no chosen solution also leaves
                            // placedCount short.
                            if (lstJobSolution.IsNullOrEmpty()) continue;

                            //方案过滤筛选
                            JobSolution js = this.InterfaceConfigDetail.ChooseResultHandle.ChooseJobSolution(this, chosenJob, lstJobSolution);

                            if (js == null) continue;

                            //结果注入（及时更新跟随，open串排，资源规划可用状态等）
                            this.AddJobSolution(js);

                            // Counted only after AddJobSolution has registered the solution with
                            // the pool and the loaders.
                            placedCount++;

                            //下一步的排程可用空间跟随变化
                            this.InterfaceConfigDetail.UpdatingHandle.UpdateRelevantData(this, js);
                        }
                        
                        // The batch is all or nothing. Example: 3 chosen and 2 placed gives a
                        // rollback of those 2 with switchDirection false, so their steps are not
                        // moved to the unoptimized list, and the next index is tried.
                        validChoose = placedCount == chooseJobs.Count;
                        if (!validChoose)
                        {
                            //多工单组合排程失败，回滚已排工单。
                            this.ClearJobSolution(chooseJobs, false, null);
                        }
                    }

                    if (validChoose)
                        break;
                }

                #endregion

                // Reached when no index placed the whole batch.
                if (!validChoose)
                {
                    //处理失败计划单
                    List<Job> failedJobs = this.FailedRelJobs(chooseJobs);

                    // FailedRelJobs can return related jobs beyond the batch. They are removed
                    // from jobList too, so they are not tried again in this call; removing a job
                    // that is not in the list has no effect.
                    failedJobList.AddRange(failedJobs);
                    //从待分配列表中删除已分配工单
                    failedJobs.ForEach(p => jobList.Remove(p));
                }
                else
                {
                    //从待分配列表中删除已分配工单
                    chooseJobs.ForEach(p => jobList.Remove(p));

                    //判断月排程工单步骤排程完成
                    if(this.JobStepManager.StepBreakHandle!=null)
                    {
                        // Counts the jobs just placed toward the handler's step total before
                        // asking whether to stop.
                        this.JobStepManager.StepBreakHandle.RecordExecutedStep(chooseJobs.Count);
                        if (this.JobStepManager.StepBreakHandle.CanBreak(chooseJobs))
                        {
                            // An empty return means the caller sees no failures; any jobs left in
                            // jobList stay unplaced until a later ContinueSolve.
                            return new List<Job>();
                        }
                    }
                }
            }

            // Distinct merges entries for the same job that were added in different rounds.
            return failedJobList.ToList().Distinct().ToList();
        }

        /// <summary>
        ///     回滚排程失败的计划单及其关联计划单
        /// </summary>
        /// <param name="jobList"></param>
        protected List<Job> FailedRelJobs(List<Job> jobList)
        {
            // For each failed job, rolls back the job and its related jobs that belong to the
            // current group and are not flagged IsSetUp. With switchDirection true and IsPlanStep
            // set, their steps move to the unoptimized list tagged with the failed job's ID.
            List<Job> failedJobList = new List<Job>();

            foreach (Job currJob in jobList)
            {
                //整线不生产时，已排的工单都失败回滚。（包括Forward和Backward）
                List<Job> lstRelJob = new List<Job> { };
                lstRelJob.Add(currJob);
                // Related jobs outside DicCurrentSolveJob keep their placements.
                List<Job> aboutJobList = this.OpJobPool.GetAboutAllJob(currJob);

                foreach (Job job in aboutJobList)
                {
                    // Jobs flagged IsSetUp, such as those locked by LockRemainJob, are left out of
                    // the rollback.
                    if (this.DicCurrentSolveJob.ContainsKey(job.ID) && !job.IsSetUp)
                    {
                        lstRelJob.Add(job);
                    }
                }

                lstRelJob = lstRelJob.Distinct().ToList();

                // currJob is passed as the main job, and its ID becomes CancelPlanTaskId on each
                // switched step.
                this.ClearJobSolution(lstRelJob, true, currJob);

                failedJobList.AddRange(lstRelJob);
            }

            failedJobList = failedJobList.Distinct().ToList();

            return failedJobList;
        }

        /// <summary>
        /// 锁定现有排程
        /// </summary>
        /// <param name="taskIds"></param>
        /// <returns></returns>
        protected List<Job> LockRemainJob(HashSet<string> taskIds)
        {
            // Marks every job that is not set up and not in taskIds as set up, and registers it
            // with all loading handlers using a null solution so that its current slot stays
            // occupied. This needs InterfaceConfig, so InitData must run first.
            List<Job> lockJobs = new List<Job>();
            foreach (Job job in this.OpJobPool.DicJob.Values)
            {
                if (!job.IsSetUp && !taskIds.Contains(job.ID))
                {
                    job.IsSetUp = true;
                    lockJobs.Add(job);
                    this.AddTimeSegment(job, null);
                }
            }

            return lockJobs;
        }

        /// <summary>
        ///     封装计划单
        /// </summary>
        protected virtual void GenerateJobSolution()
        {
            //生成计划单解决方案
            foreach (Job job in this.OpJobPool.DicJob.Values)
            {
                //已经排程，且非清机工单
                if (job.IsSetUp && job.Status != TaskPlanStatus.Locked)
                {
                    // Wraps each job that is already set up and not Locked into a solution; Locked
                    // jobs get no solution here.
                    JobSolution js = this.JobResultPool.GenerateJobSolution(job);
                    this.JobResultPool.AddJobSolution(js, false);
                }
            }

            //初始化内存数据
            this.JobResultPool.InitResJobSolution();

            //计算计划单前后跟随
            foreach (JobSolution js in this.JobResultPool.DicJobSolution.Values.ToList())
            {
                // Scoring runs after InitResJobSolution, so each solution is scored against its
                // neighbours on the same resource. ToList snapshots the values first.
                this.JobResultPool.SetFrontSchedulingScore(js);
                // After this loop, each job that is not set up has its front and post neighbours
                // relinked around its slot, and the locked solutions are split into job steps.
                this.JobResultPool.SetPostSchedulingScore(js);
            }

            //锁定计划单更新跟随
            foreach (Job job in this.OpJobPool.DicJob.Values)
            {
                //只有非待排程计划单才可能需要更新跟随
                if (!job.IsSetUp) this.UpdateFrontAndPostTime(job);
            }

            //将月排程锁定计划单拆解成工单步骤
            this.JobResultPool.InitLockJobStep(this.JobResultPool.DicJobSolution.Values.ToList());
        }

        /// <summary>
        ///     获取计划单排程拆解
        /// </summary>
        protected virtual List<List<Job>> GetSortJobs(JobFilterController jobFilterCtrl,
            List<SchemeProjectDetailModel> schProjectDetails, List<List<ProductOrderFilter>> orderFilters)
        {
            // Builds one sorted job list per filter group. As a side effect it sets
            // SchProjectDetailModel and the detail index, which point at the last group afterwards
            // until Solve's loop reassigns them. schProjectDetails must be at least as long as
            // orderFilters.
            List<List<Job>> jobs = new List<List<Job>>();

            for (int i = 0; i < orderFilters.Count; i++)
            {
                this.SchProjectDetailModel = schProjectDetails[i];
                this.JobResultPool.CurrentSchProjectDetailIndex = i;
                List<ProductOrderFilter> orderFilter = orderFilters[i];

                //计划单属性排序
                List<Job> ascendingJobs = jobFilterCtrl.GetSortData(orderFilter, this.SchProjectDetailModel);

                // Each group's jobs are registered as unoptimized steps before any placement,
                // which is what ContinueSolve later reads.
                this.JobResultPool.AppendUnOptimizationJobStep(ascendingJobs);

                jobs.Add(ascendingJobs);
            }

            return jobs;
        }

        /// <summary>
        ///     【3-1】计算jobList中计划单使用的设定可用空间
        /// </summary>
        /// <returns>计划单对应区间</returns>
        protected virtual Dictionary<string, List<TimeSegment>> GetJobsUseableSpace(List<Job> jobList, AssignDirection assignDirection, int assignIndex)
        {
            // Only resources shared by every job are searched; if there are none, the result is
            // empty and the caller skips this index.
            List<double> groupOnResIds = this.GetTogetherSchedulingLines(jobList);

            // The constraints active at this index are those whose StartIndex..EndIndex range
            // covers it and whose direction matches or is unset.
            List<ConstraintExecuteModel> resConstraints = this.SchProjectDetailModel.ConstraintExecuteList.Where(p =>
                p.StartIndex <= assignIndex && assignIndex <= p.EndIndex
                                            && (p.ApplyDirection == null || p.ApplyDirection.Value == assignDirection))
                .ToList();

            // Stored on the instance so that handlers can read the active space constraints; a
            // constraint code with no registered handler is skipped.
            this.CurrSpaceConstraints = resConstraints
                .Where(p => this.InterfaceConfig.DicUsableSpaceHandle.ContainsKey(p.ExecuteFullCode))
                .Select(p => this.InterfaceConfig.DicUsableSpaceHandle[p.ExecuteFullCode])
                .ToList();

            List<IContinueUsableSpace> combinationConstraints = resConstraints
                .Where(p => this.InterfaceConfig.DicContinueUsableSpaceHandle.ContainsKey(p.ExecuteFullCode))
                .Select(p => this.InterfaceConfig.DicContinueUsableSpaceHandle[p.ExecuteFullCode])
                .ToList();

            Dictionary<string, List<TimeSegment>> dicJobsUsableSpace = new Dictionary<string, List<TimeSegment>>();
            Dictionary<string, List<TimeSegment>> result = new Dictionary<string, List<TimeSegment>>();

            foreach (double resId in groupOnResIds)
            {
                foreach (Job job in jobList)
                {
                    List<TimeSegment> timeSegments = new List<TimeSegment>();

                    // Only the first main-space constraint supplies the base segments. It is also
                    // in CurrSpaceConstraints, so the loop below applies it to the job as well.
                    IMainUsableSpace mainUsableSpace = CurrSpaceConstraints.OfType<IMainUsableSpace>().FirstOrDefault();

                    // Each resource gets its own start, because the calendar shifts CanStrat or
                    // ServerNow to that resource's next working time.
                    DateTime canStart = this.GetCanStart(job, resId);

                    if (mainUsableSpace == null)
                    {
                        timeSegments.Add(this.CreateEmptyTimeSegment(resId, canStart));
                    }
                    else
                    {
                        timeSegments = mainUsableSpace.GetResourceUsableSpace(this.Sim, resId, canStart);
                    }

                    // Tags the base segments with the job before the constraints see them; the
                    // second tagging after the loop covers segments that a constraint newly
                    // created.
                    timeSegments.ForEach(p => p.JobId = job.ID);

                    foreach (IUsableSpace space in this.CurrSpaceConstraints)
                    {
                        // Constraints narrow the segments in list order; once a job has no
                        // segments left, the remaining constraints are not applied to it.
                        timeSegments = space.CalculateJobUsableSpace(this, job, timeSegments);
                        //不可开工，维修，清机都是无可用区间
                        if (timeSegments.Count == 0)
                        {
                            break;
                        }
                    }
                    timeSegments.ForEach(p => p.JobId = job.ID);

                    // Overwrites the job's entry for each resource, so this dictionary holds the
                    // current resource only; the combined view across resources is built in
                    // result.
                    dicJobsUsableSpace[job.ID] = timeSegments;
                }

                foreach (IContinueUsableSpace combination in combinationConstraints)
                {
                    // Combination constraints see all jobs' segments on this resource at once and
                    // can replace the dictionary.
                    dicJobsUsableSpace = combination.CalculateUseableCombinationSpace(dicJobsUsableSpace, resId);
                }

                // Appends instead of replacing, so a job's list covers every shared resource.
                // Example: 2 segments on resource 1 and 1 on resource 2 give 3 segments.
                this.AppendTimeSegmentList(result, dicJobsUsableSpace);
            }

            return result;
        }

        /// <summary>
        /// 获取计划单在资源上的可开工时间
        /// </summary>
        /// <param name="job"></param>
        /// <param name="resId"></param>
        /// <returns></returns>
        protected DateTime GetCanStart(Job job, double resId)
        {
            //工单可开工
            DateTime canStart = this.CanStrat;

            // Example: an Unlocked job starts from CanStrat; a Locked or produced job starts from
            // ServerNow. Either value is then moved by the resource calendar to its actual working
            // start.
            if (job.Status != TaskPlanStatus.Unlocked)//已生产或锁定
            {
                canStart = this.ServerNow;
            }

            //实际可以开工时间
            canStart = this.Sim.CalPool.CalculateActualStartTime(resId, canStart);

            return canStart;
        }

        /// <summary>
        ///     取多个计划单共同能在其上排程的机台集合
        /// </summary>
        /// <param name="jobList"></param>
        protected virtual List<double> GetTogetherSchedulingLines(List<Job> jobList)
        {
            // An empty job list yields no resources.
            if (jobList.Count == 0) return new List<double>();

            List<double> groupOnResIds = jobList[0].SchedulingLines.ToList();

            for (int i = 1; i < jobList.Count; i++)
            {
                // Keeps the lines common to all jobs. Example: {1,2,3} and {2,3,4} give {2,3};
                // adding a job on {5} gives an empty list.
                groupOnResIds = groupOnResIds.Intersect(jobList[i].SchedulingLines).ToList();
            }

            return groupOnResIds;
        }

        /// <summary>
        ///     构造初始化时间段
        /// </summary>
        /// <returns></returns>
        public virtual TimeSegment CreateEmptyTimeSegment(double resId, DateTime canStart)
        {
            // Both bounds are working-hour offsets from Sim.DateNow on this resource's calendar,
            // so the segment spans canStart to DateEnd in hours and in dates alike.
            double startHours = this.Sim.CalPool.CalculateWorkHours(resId, this.Sim.DateNow, canStart, false);
            double endHours = this.Sim.CalPool.CalculateWorkHours(resId, this.Sim.DateNow, this.Sim.DateEnd, false);
            TimeSegment timeSegment = new TimeSegment(startHours, endHours, canStart, this.Sim.DateEnd);
            timeSegment.ResourceID = resId;

            return timeSegment;
        }

        /// <summary>
        ///     根据source把timeSegment信息添加到target里面。
        /// </summary>
        /// <param name="target"></param>
        /// <param name="source"></param>
        private void AppendTimeSegmentList(Dictionary<string, List<TimeSegment>> target, Dictionary<string, List<TimeSegment>> source)
        {
            // Existing lists in target are extended, not replaced, so segments from earlier
            // resources are kept.
            foreach (KeyValuePair<string, List<TimeSegment>> sp in source)
            {
                List<TimeSegment> timeSegment = null;

                if (!target.TryGetValue(sp.Key, out timeSegment))
                {
                    timeSegment = new List<TimeSegment>();
                    target.Add(sp.Key, timeSegment);
                }

                timeSegment.AddRange(sp.Value);
            }
        }

        /// <summary>
        ///     往解决方案集合添加一个排程方案。
        /// </summary>
        /// <param name="jobSolution">解决方案。</param>
        protected virtual void AddJobSolution(JobSolution jobSolution)
        {
            // A null solution is ignored. The order is: register in the pool, relink the
            // neighbours' changeover, mark the time as used, record the step, and update the list.
            if (jobSolution == null) return;

            Job job = jobSolution.Job;
            this.JobResultPool.AddJobSolution(jobSolution, true);

            // With isAdd, the previous neighbour's post time and the next neighbour's front time
            // are recomputed against the new solution, with rescoring.
            this.UpdateFrontAndPostTime(jobSolution, true);
            this.AddTimeSegment(job, jobSolution);
            this.JobResultPool.AddJobStep(jobSolution);
            this.JobResultPool.AddLstJobSolution(jobSolution);
        }

        /// <summary>
        ///     往注入对象添加一个排程方案。
        /// </summary>
        /// <param name="job"></param>
        /// <param name="jobSolution"></param>
        protected void AddTimeSegment(Job job, JobSolution jobSolution, int addType = 0)
        {
            // Every loading handler receives the same call; callers pass addType 2 when they
            // re-register a solution whose changeover bounds moved.
            this.InterfaceConfig.ResourceLoadingHandleList.ForEach(p => p.AddUsed(job, jobSolution, addType));
        }

        /// <summary>
        ///     删除关联计划单的解决方案。
        /// </summary>
        protected void ClearJobSolution(List<Job> jobList, bool switchDirection, Job mainJob)
        {
            // A job without a solution skips the removal but can still have its step switched
            // below.
            foreach (Job tempJob in jobList)
            {
                JobSolution jobPlan = null;
                if (this.JobResultPool.DicJobSolution.TryGetValue(tempJob.ID, out jobPlan))
                {
                    this.RemoveJobSolution(jobPlan, true);
                }

                if (switchDirection && this.Sim.Settings.IsPlanStep)
                {
                    JobStep normalJob = this.JobStepManager.SwitchUnOptimizationJobStep(tempJob);
                    normalJob.CancelPlanTaskId = mainJob?.ID;
                }
            }
        }

        /// <summary>
        ///     删除一个排程方案。
        /// </summary>
        /// <param name="jobSolution">注入对象。</param>
        protected virtual void RemoveJobSolution(JobSolution jobSolution, bool resetJobStep = true)
        {
            // Jobs flagged IsSetUp are not removed, so locked placements survive rollbacks.
            Job job = jobSolution.Job;
            if (job.IsSetUp == false)
            {
                this.RemoveTimeSegment(job, jobSolution);

                if (resetJobStep)
                {
                    bool isSwitch = false;
                    // isSwitch is true when the job was placed against the scheme's direction.
                    // Example: the scheme is Forward but the job came from the Backward retry, so
                    // IsReverse is true.
                    if ((this.SchProjectDetailModel.AssignDirection == AssignDirection.Forward && jobSolution.Job.IsReverse) ||
                        (this.SchProjectDetailModel.AssignDirection == AssignDirection.Backward && !jobSolution.Job.IsReverse))
                    {
                        isSwitch = true;
                    }
                    this.JobResultPool.ResetJobStep(jobSolution, isSwitch);
                }
                
                // Pool removal is guarded by ContainJobSolution; the loaders were already cleared
                // above.
                if (this.ContainJobSolution(job.ID))
                {
                    this.JobResultPool.RemoveJobSolution(jobSolution, true);
                    this.JobResultPool.RemoveLstJobSolution(jobSolution);
                }

                // With isAdd false, the previous and next neighbours are linked to each other,
                // closing the gap left by the removal.
                this.UpdateFrontAndPostTime(jobSolution, false);
            }
        }

        /// <summary>
        ///     删除一个排程方案的时段。
        /// </summary>
        /// <param name="job"></param>
        /// <param name="jobSolution"></param>
        protected void RemoveTimeSegment(Job job, JobSolution jobSolution, int removeType = 0)
        {
            this.InterfaceConfig.ResourceLoadingHandleList.ForEach(p => p.RemoveUsed(job, jobSolution, removeType));
        }

        /// <summary>
        ///     当前JobSolution和前后跟随计划单
        /// </summary>
        protected void UpdateFrontAndPostTime(JobSolution currJs, bool isAdd)
        {
            // Neighbours are looked up on the solution's resource, with the solution itself
            // excluded by ID.
            double resourceId = currJs.ToResID;

            JobSolution prevJs = this.JobResultPool.GetPrevJs(currJs.ToProductStartTime, resourceId, new List<string>() { currJs.ID });
            JobSolution nextJs = this.JobResultPool.GetNextJs(currJs.ToEndTime, resourceId, new List<string>() { currJs.ID });

            if (isAdd)
            {
                //计划单时间未变化
                this.SetPreJsPostTime(prevJs, currJs, true);
                this.SetNextJsFrontTime(currJs, nextJs, true);
            }
            else
            {
                // The previous neighbour's post time is computed against the next one, and the
                // next one's front time against the previous, both with rescoring.
                this.SetPreJsPostTime(prevJs, nextJs, true);
                this.SetNextJsFrontTime(prevJs, nextJs, true);
            }
        }

        /// <summary>
        ///     前后计划单进行更新跟随。
        /// </summary>
        protected void UpdateFrontAndPostTime(Job job)
        {
            // Treats the job's slot as a gap: the solutions before and after it on its resource
            // are linked to each other. The exclusion list is empty, and no rescoring is done.
            double resourceId = job.ResourceID;

            JobSolution prevJs = this.JobResultPool.GetPrevJs(job.ProductionStartTime, resourceId, new List<string>());
            JobSolution nextJs = this.JobResultPool.GetNextJs(job.ProductionEndTime, resourceId, new List<string>());

            //计划单时间未变化
            this.SetPreJsPostTime(prevJs, nextJs);
            this.SetNextJsFrontTime(prevJs, nextJs);
        }

        /// <summary>
        ///     更新计划单后端跟随
        /// </summary>
        protected void SetPreJsPostTime(JobSolution preJs, JobSolution nextJs, bool reCalSimilarity = false)
        {
            //前一个工单已排程或需求排序优先
            if (preJs == null) return;

            // Recomputes the changeover after preJs. A Locked job and a null preJs are left alone,
            // and a null nextJs gives a null compare task.
            Job preJob = preJs.Job;
            double resourceId = preJs.ToResID;

            //锁定任务无法进行跟随
            if (preJob.Status == TaskPlanStatus.Locked) return;

            //本身相似度自身参考
            CompareTask preCompareTask = preJs.ToCompareTask();
            //后一个工单
            CompareTask comparePostTask = null;
            //没有后续工单也没有相似性问题，否则存在无限循环
            if (nextJs != null)
            {
                comparePostTask = nextJs.ToCompareTask();
            }

            //获得后置工时
            double postTime = preJob.GetPostTime(this.Sim, resourceId, preCompareTask, comparePostTask);

            //重新计算相似度
            if (reCalSimilarity)
            {
                this.JobResultPool.SetPostSchedulingScore(preJs);
            }

            double postSimilarity = preJs.PostSchScore.SimilarityRate;
            // Full similarity drops the post changeover, so ToEnd falls back to ToProductEnd;
            // nothing changes if they already match.
            if (postSimilarity == 1)
            {
                if (preJs.ToProductEndTime != preJs.ToEndTime)
                {
                    //移除时段
                    this.RemoveTimeSegment(preJob, preJs, 2);

                    preJs.ToEnd = preJs.ToProductEnd;
                    preJs.ToEndTime = preJs.ToProductEndTime;

                    this.AddTimeSegment(preJob, preJs, 2);
                    this.JobResultPool.AddLstJobSolution(preJs);

                    this.UpdateNextTaskList.Add(preJs.ID);
                }
            }
            else if (postSimilarity != 1 && preJs.ToEnd - preJs.ToProductEnd != postTime)
            {
                //移除时段
                this.RemoveTimeSegment(preJob, preJs, 2);

                // Example: ToProductEnd 100, ToEnd 102, postTime 3 gives ToEnd 103, and ToEndTime
                // moves 3 working hours past ToProductEndTime on this resource's calendar.
                preJs.ToEnd = preJs.ToProductEnd + postTime;
                preJs.ToEndTime = this.Sim.CalPool.CalculateOffsetDateTime(resourceId, preJs.ToProductEndTime, postTime, true);

                this.AddTimeSegment(preJob, preJs, 2);
                this.JobResultPool.AddLstJobSolution(preJs);

                this.UpdateNextTaskList.Add(preJs.ID);
            }
        }

        /// <summary>
        ///     更新计划单前端跟随
        /// </summary>
        protected void SetNextJsFrontTime(JobSolution preJs, JobSolution nextJs, bool reCalSimilarity = false)
        {
            //后一个工单已排程或需求排序优先
            if (nextJs == null) return;

            // Mirrors SetPreJsPostTime for the changeover before nextJs; a null or Locked nextJs
            // is left alone.
            Job nextJob = nextJs.Job;
            double resourceId = nextJs.ToResID;

            //锁定任务无法进行跟随
            if (nextJob.Status == TaskPlanStatus.Locked) return;

            //本身相似度自身参考
            CompareTask nextCompareTask = nextJs.ToCompareTask();
            //前一个工单，没有前置工单也没有相似性问题，否则存在无限循环
            CompareTask comparePreTask = null;
            if (preJs != null)
            {
                comparePreTask = preJs.ToCompareTask();
            }

            //获得前置工时
            double frontTime = nextJob.GetFrontTime(this.Sim, resourceId, nextCompareTask, comparePreTask);

            //重新计算相似度
            if (reCalSimilarity)
            {
                this.JobResultPool.SetFrontSchedulingScore(nextJs);
            }

            double frontSimilarity = nextJs.FrontSchScore.SimilarityRate;
            // Full similarity drops the front changeover, so ToStart falls back to ToProductStart.
            if (frontSimilarity == 1)
            {
                if (nextJs.ToProductStartTime != nextJs.ToStartTime)
                {
                    //移除时段
                    this.RemoveTimeSegment(nextJob, nextJs, 2);

                    nextJs.ToStart = nextJs.ToProductStart;
                    nextJs.ToStartTime = nextJs.ToProductStartTime;

                    this.AddTimeSegment(nextJob, nextJs, 2);
                    this.JobResultPool.AddLstJobSolution(nextJs);

                    this.UpdateNextTaskList.Add(nextJs.ID);
                }
            }
            else if (frontSimilarity != 1 && nextJs.ToProductStart - nextJs.ToStart != frontTime)
            {
                //移除时段
                this.RemoveTimeSegment(nextJob, nextJs, 2);

                // Example: ToProductStart 50, frontTime 4 gives ToStart 46, and ToStartTime moves
                // back 4 working hours from ToProductStartTime.
                nextJs.ToStart = nextJs.ToProductStart - frontTime;
                nextJs.ToStartTime = this.Sim.CalPool.CalculateOffsetDateTime(resourceId, nextJs.ToProductStartTime, -1 * frontTime, true);

                this.AddTimeSegment(nextJob, nextJs, 2);
                this.JobResultPool.AddLstJobSolution(nextJs);

                this.UpdateNextTaskList.Add(nextJs.ID);
            }
        }

        protected bool ContainJobSolution(string Id)
        {
            return this.JobResultPool.DicJobSolution.ContainsKey(Id);
        }

        public virtual void ClearMemoryData()
        {
            // Drops all references, so the instance cannot be used afterwards; even Now fails once
            // Sim is null.
            if (UpdateNextTaskList != null)
            {
                UpdateNextTaskList.Clear();
                UpdateNextTaskList = null;
            }

            if (ErrorTaskList != null)
            {
                ErrorTaskList.Clear();
                ErrorTaskList = null;
            }

            if (JobFilterCtrl != null)
            {
                JobFilterCtrl.ClearMemoryData();
                JobFilterCtrl = null;
            }

            if (CurrentSolveJobs != null)
            {
                CurrentSolveJobs.Clear();
                CurrentSolveJobs = null;
            }

            if (SolvedJobs != null)
            {
                SolvedJobs.Clear();
                SolvedJobs = null;
            }

            if (LockJobs != null)
            {
                LockJobs.Clear();
                LockJobs = null;
            }

            if (DicCurrentSolveJob != null)
            {
                DicCurrentSolveJob.Clear();
                DicCurrentSolveJob = null;
            }

            if (JobResultPool != null)
            {
                JobResultPool.ClearMemoryData();
                JobResultPool = null;
            }

            Sim = null;
            LstFas = null;
            Parameter = null;
            PoFilterCtrl = null;
            OpJobPool = null;
            SchProjectDetailModel = null;
            CurrSpaceConstraints = null;

            InterfaceConfig = null;
            InterfaceConfigDetail = null;
        }

        /// <summary>
        /// 校验内存排程时间
        /// </summary>
        /// <returns></returns>
        public virtual bool ValidateSortList()
        {
            bool isValidate = true;
            foreach (IResourceLoading loading in this.InterfaceConfig.ResourceLoadingHandleList)
            {
                isValidate = loading.ValidateSortList();
            }

            return isValidate;
        }

        /// <summary>
        ///     继续月排程
        /// </summary>
        public virtual void ContinueSolve()
        {
            // Resumes a run stopped by the step-break handler. It resets the break status,
            // rebuilds the flagged placements, then repeatedly takes the next run of pending steps
            // that share a detail index and switch flag, schedules it, and queries again. It
            // relies on JobFilterCtrl and LockJobs set by an earlier Solve.
            this.JobStepManager.StepBreakHandle.ResetStatus(false);
            this.ReSetScheduling();

            List<JobStep> sameCondSteps = this.GetUnOptimizationJobs();

            List<SchemeProjectDetailModel> schProjectDetails = this.Parameter.ProjectDetailModelList.OrderBy(q => q.Seq).ToList();

            while(sameCondSteps.IsNotEmpty())
            {
                List<JobStep> steps = sameCondSteps;
                if (steps.IsNullOrEmpty()) continue;

                // GetUnOptimizationJobs guarantees that every step in the group shares this index
                // and switch flag.
                int projectDetailIndex = steps.First().ProjectDetailIndex;


                //不优化日志的切换方向只限制设置，不允许排程
                bool isSwitchDirection = steps.First().IsSwitchDirection;

                this.SchProjectDetailModel = schProjectDetails[projectDetailIndex];
                this.InterfaceConfigDetail = this.InterfaceConfig.Details[projectDetailIndex];
                
                this.JobResultPool.CurrentSchProjectDetailIndex = projectDetailIndex;

                //排程方向1正序2倒序,当前计划单的排程策略
                AssignDirection direction = this.SchProjectDetailModel.AssignDirection;
                // Steps flagged as switched run against the scheme's configured direction.
                if (isSwitchDirection)
                {
                    direction = direction == AssignDirection.Forward ? 
                        AssignDirection.Backward : AssignDirection.Forward;
                }

                this.CurrentSolveJobs = this.GetProductionTaskByJobStep(steps);

                // Groups hold only steps whose job is in the pool and not yet solved, so this
                // list is not expected to be empty here.
                if (this.CurrentSolveJobs.Count == 0)
                {
                    continue;
                }

                //计划单属性排序
                this.CurrentSolveJobs = this.JobFilterCtrl.GetOrderByJobRelation(this.CurrentSolveJobs, direction);

                //按策略调整优先级（预留）
                this.CurrentSolveJobs = this.InterfaceConfigDetail.AdjustingHandle.AdjustJobSequence(this, this.CurrentSolveJobs);

                //工单分配类型
                List<string> splitTaskIds = this.JobStepManager.GetTaskIdsByDetailIndex(projectDetailIndex);
                // Covers every pool job recorded under this detail index, not just this group, so
                // a failure can roll back related jobs placed in earlier groups of the same
                // detail.
                this.DicCurrentSolveJob = splitTaskIds.Where(p => this.OpJobPool.DicJob.ContainsKey(p))
                    .Select(p => this.OpJobPool.DicJob[p])
                    .ToDictionary(p => p.ID);

                //分配计划
                //排程数据
                List<Job> failedJobs = this.AllocatingJob(this.CurrentSolveJobs, direction);

                //失败转置策略切换方向
                if (!isSwitchDirection && this.SchProjectDetailModel.SwitchDirection && failedJobs.IsNotEmpty())
                {
                    // A group that already ran switched gets no second retry; its failures go
                    // straight to the exception.
                    direction = this.SchProjectDetailModel.AssignDirection == AssignDirection.Forward ? AssignDirection.Backward : AssignDirection.Forward;
                    //计划单属性排序
                    List<Job> ascendingJobs = this.JobFilterCtrl.GetOrderByJobRelation(failedJobs, direction);

                    //排程数据
                    failedJobs = this.AllocatingJob(ascendingJobs, direction);
                }

                if (failedJobs.Any())
                {
                    //catch所有无法排程的工单任务
                    List<ProductionTask> prodTasks = failedJobs
                        .Where(p => this.Sim.DicAllProdTask.ContainsKey(p.ID))
                        .Select(p => this.Sim.DicAllProdTask[p.ID])
                        .ToList();

                    string message = $"{direction.ToLabel()}排程找不到可排空间，一共有{prodTasks.Count}个计划任务！，";

                    throw new NoneResToSetException(prodTasks, message);
                }
                
                // Breaking here leaves the remaining pending steps for a later ContinueSolve.
                if (this.JobStepManager.StepBreakHandle != null && this.JobStepManager.StepBreakHandle.CanBreak(new List<Job>()))
                {
                    break;
                }

                //重新查询
                sameCondSteps = this.GetUnOptimizationJobs();
            }
            
            this.LockJobs.ForEach(p => p.IsSetUp = false);

            this.ValidateSortList();
        }
        
        private void ReSetScheduling()
        {
            // First removes the solutions of unoptimized steps marked ReScheduling, highest StepId
            // first, with resetJobStep false so the steps themselves stay recorded.
            List<JobStep> unOptimizationOrderBackJobList = this.JobStepManager.UnOptimizationJobDic.Values
                .Where(p => p.ReScheduling).OrderByDescending(a => a.StepId).ToList();
            foreach (JobStep js in unOptimizationOrderBackJobList)
            {
                JobSolution jobPlan = null;
                if (this.JobResultPool.DicJobSolution.TryGetValue(js.TaskId, out jobPlan))
                {
                    this.RemoveJobSolution(jobPlan, false);
                }
            }

            Dictionary<string, JobSolution> dicResetJobSolution = new Dictionary<string, JobSolution>();
            List<JobStep> optimizationOrderBackJobList = this.JobStepManager.OptimizationJobList.Where(p => p.Changed).ToList();

            // Changed optimization steps are removed from the last one backwards. Each removed
            // solution is kept so it can be rebuilt.
            for (int i = optimizationOrderBackJobList.Count - 1; i >= 0; i--)
            {
                JobStep job = optimizationOrderBackJobList[i];
                JobSolution jobPlan = null;
                if (this.JobResultPool.DicJobSolution.TryGetValue(job.TaskId, out jobPlan))
                {
                    dicResetJobSolution.Add(jobPlan.ID, jobPlan);
                    this.RemoveJobSolution(jobPlan, false);
                }
            }

            // The removed steps leave OptimizationJobList, and AddJobSolution records a step for
            // them again when they are re-added below.
            this.JobStepManager.OptimizationJobList.RemoveAll(a => dicResetJobSolution.ContainsKey(a.TaskId));
            this.JobStepManager.UpdateOptimizationStepQty();

            foreach (JobStep js in optimizationOrderBackJobList)
            {
                JobSolution jobSolution = null;
                if (dicResetJobSolution.TryGetValue(js.TaskId, out jobSolution))
                {
                    double resourceId = js.ResourceId;
                    Job job = jobSolution.Job;
                    jobSolution.ToResID = resourceId;
                    jobSolution.ToProductStartTime = js.StartTime;
                    jobSolution.ToProductEndTime = js.EndTime;
                    // Working-hour offsets from DateNow. Example: 10 working hours up to the
                    // recorded start and 6 between start and end give ToProductStart 10 and
                    // ToProductEnd 16.
                    jobSolution.ToProductStart = this.Sim.CalPool.CalculateWorkHours(resourceId, this.Sim.DateNow,
                        jobSolution.ToProductStartTime, false);
                    jobSolution.ToProductEnd = jobSolution.ToProductStart + this.Sim.CalPool.CalculateWorkHours(resourceId,
                                                   jobSolution.ToProductStartTime, jobSolution.ToProductEndTime, false);
                    // A resource missing from DicPrioritys gets int.MaxValue.
                    jobSolution.Priority = job.DicPrioritys.ContainsKey(resourceId) ? job.DicPrioritys[resourceId] : int.MaxValue;

                    jobSolution.MouldBarID = js.MouldBarId;
                    jobSolution.MouldBarCode = js.MouldBarCode;

                    jobSolution.SubResStrategyId = js.SubResStrategyId;
                    jobSolution.SubResBarIdList.Clear();
                    jobSolution.SubResBarIdList.AddRange(js.SubResList.Select(a => a.SubResBarId));

                    jobSolution.SetSubResourceBar(this.Sim);

                    // Neighbours are found at the rebuilt times on the recorded resource, with the
                    // solution itself excluded, to decide the changeover at each end.
                    JobSolution previousJobPlan = this.JobResultPool.GetPrevJs(jobSolution.ToProductStartTime, resourceId, new List<string>() { jobSolution.ID });
                    JobSolution nextJobPlan = this.JobResultPool.GetNextJs(jobSolution.ToProductEndTime, resourceId, new List<string>() { jobSolution.ID });

                    //获取足够的相似性参考
                    CompareTask previousCompareTask = null;
                    CompareTask currentCompareTask = job.ToCompareTask(this.Sim, jobSolution.MouldBarID, jobSolution.SubResBarIdList);
                    CompareTask nextCompareTask = null;
                    if (previousJobPlan != null) previousCompareTask = previousJobPlan.ToCompareTask();
                    if (nextJobPlan != null) nextCompareTask = nextJobPlan.ToCompareTask();

                    // Each end keeps a changeover only when the job requires one against that
                    // neighbour. Example: frontTime 2 gives ToStart = ToProductStart - 2, with the
                    // date moved back 2 working hours.
                    bool frontTest = job.HasFrontTime(this.Sim, resourceId, currentCompareTask, previousCompareTask);
                    bool postTest = job.HasPostTime(this.Sim, resourceId, currentCompareTask, nextCompareTask);

                    if (frontTest)
                    {
                        //保留前端跟随时间
                        double frontTime = job.GetFrontTime(this.Sim, resourceId, currentCompareTask, previousCompareTask);
                        jobSolution.ToStart = jobSolution.ToProductStart - frontTime;
                        jobSolution.ToStartTime = this.Sim.CalPool.CalculateOffsetDateTime(resourceId,
                            jobSolution.ToProductStartTime, -1 * frontTime, true);
                    }
                    else
                    {
                        //不保留前端跟随时间
                        jobSolution.ToStart = jobSolution.ToProductStart;
                        jobSolution.ToStartTime = jobSolution.ToProductStartTime;
                    }

                    if (postTest)
                    {
                        //保留后端跟随时间
                        double postTime = job.GetPostTime(this.Sim, resourceId, currentCompareTask, nextCompareTask);
                        jobSolution.ToEnd = jobSolution.ToProductEnd + postTime;
                        jobSolution.ToEndTime = this.Sim.CalPool.CalculateOffsetDateTime(resourceId, jobSolution.ToProductEndTime, postTime, true);
                    }
                    else
                    {
                        //不保留后端跟随时间
                        jobSolution.ToEnd = jobSolution.ToProductEnd;
                        jobSolution.ToEndTime = jobSolution.ToProductEndTime;
                    }
                    // Scores are set before AddJobSolution, whose neighbour relinking then reads
                    // them.
                    this.JobResultPool.SetFrontSchedulingScore(jobSolution);
                    this.JobResultPool.SetPostSchedulingScore(jobSolution);

                    this.AddJobSolution(jobSolution);

                    // Flags the entry appended last, after AddJobSolution, as changed, so a later
                    // ReSetScheduling picks it up again.
                    this.JobStepManager.OptimizationJobList[this.JobStepManager.OptimizationJobList.Count - 1].Changed = true;
                }
            }
        }

        /// <summary>
        /// 获取日志中剩余未排程任务
        /// </summary>
        /// <returns></returns>
        private List<JobStep> GetUnOptimizationJobs()
        {
            // Returns the leading run of pending steps, meaning steps whose job is in the pool and
            // has no solution yet, ordered by StepId, that share the first step's detail index and
            // switch flag. Example: (0,false), (0,false), (1,false) gives the first two. An empty
            // result ends ContinueSolve's loop.
            List<JobStep> sameCondSteps = new List<JobStep>();

            //获取启用排程任务
            List<JobStep> jobSteps = this.JobStepManager.UnOptimizationJobDic.Values
                .Where(p => this.OpJobPool.DicJob.ContainsKey(p.TaskId) && !this.JobResultPool.DicJobSolution.ContainsKey(p.TaskId))
                .OrderBy(p => p.StepId)
                .ToList();

            foreach (JobStep stepId in jobSteps)
            {
                if (sameCondSteps.IsNullOrEmpty() ||
                    (sameCondSteps.First().ProjectDetailIndex == stepId.ProjectDetailIndex
                    && sameCondSteps.First().IsSwitchDirection == stepId.IsSwitchDirection))
                {
                    sameCondSteps.Add(stepId);
                }
                else
                {
                    //先处理第一个方案
                    break;
                }
            }

            return sameCondSteps;
        }

        private List<Job> GetProductionTaskByJobStep(List<JobStep> jobSteps)
        {
            // Keeps the steps' order, skipping tasks missing from the pool or already solved.
            List<Job> lstJob = new List<Job>();
            foreach(JobStep js in jobSteps)
            {
                Job job = null;
                if(this.OpJobPool.DicJob.TryGetValue(js.TaskId,out job)
                    && !this.JobResultPool.DicJobSolution.ContainsKey(js.TaskId))
                {
                    lstJob.Add(job);
                }
            }
            return lstJob;
        }
    }
}
