/*
 * Holds the current schedule as job placements and answers neighbour queries per resource.
 * Placements live in an ID map and also in per-resource lists, and InitResJobSolution rebuilds
 * those lists from the ID map in production-start order. GetPrevJs and GetNextJs find the
 * placement before or after a time on a resource. GetPrevJs can also pull a finished task from
 * BeforeTaskDic into the schedule. The two scoring methods use these neighbours to fill similarity
 * scores. JobStep bookkeeping is forwarded to JobStepManager only when plan steps are enabled.
 */
using CYVIVO.APS.Common.BinarySorts;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Core;
using CYVIVO.APS.Simulations.Solver.ConstraintResource;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.SubResources.ViewModel;

namespace CYVIVO.APS.Simulations.Solver
{
    /// <summary>
    /// 排程任務解
    /// (有順序之任務)
    /// </summary>
    public class JobSolutionPool
    {
        /// <summary>
        /// Mirrors the IDs in LstJobSolution for constant-time duplicate checks. The two change
        /// together in AddLstJobSolution and RemoveLstJobSolution.
        /// </summary>
        protected HashSet<String> LstJobHashSet;

        /// <summary>
        /// 模擬資訊
        /// </summary>
        protected Simulation Sim { get; set; }

        /// <summary>
        /// 存放目前該資源的最後一張工令(供子資源使用)
        /// </summary>
        public Dictionary<double, List<ProductionTask>> BeforeTaskDic { get; set; }

        /// <summary>
        /// 任務編號對JobSolution
        /// </summary>
        public Dictionary<String, JobSolution> DicJobSolution { get; set; }

        /// <summary>
        /// 設備編號對工作解
        /// </summary>
        protected Dictionary<Double, JobSolutionSortList<JobSolution>> DicResJobSolution { get; set; }

        /// <summary>
        /// 工作解(含設備編號)
        /// </summary>
        public List<JobSolution> LstJobSolution { get; set; }

        /// <summary>
        /// 暫放任務步驟關聯物件
        /// </summary>
        public JobStepManager JobStepManager { get; set; }

        /// <summary>
        /// 目前使用工令
        /// </summary>
        public Int32 CurrentSchProjectDetailIndex { get; set; }

        /// <summary>
        /// 目前Server時間
        /// </summary>
        public DateTime ServerNow { get; set; }

        /// <summary>
        /// BeforeTaskDic, ServerNow and CurrentSchProjectDetailIndex are not set here.
        /// BeforeTaskDic must be assigned before GetPrevJs reaches its fallback, which reads it
        /// without a null check.
        /// </summary>
        public JobSolutionPool(Simulation sim, StepBreakHandle stepBreakHandle = null)
        {
            Sim = sim;
            DicJobSolution = new Dictionary<String, JobSolution>();
            DicResJobSolution = new Dictionary<double, JobSolutionSortList<JobSolution>>();
            LstJobSolution = new List<JobSolution>();
            LstJobHashSet = new HashSet<string>();
            JobStepManager = new JobStepManager(sim, stepBreakHandle);
        }

        /// <summary>
        /// 附加JobSolution(確保不會重複)
        /// </summary>
        /// <param name="js"></param>
        /// <param name="isUpdateResJob">是否更新資源對工作解結構</param>
        public virtual void AddJobSolution(JobSolution js, Boolean isUpdateResJob = false)
        {
            // The indexer replaces any placement already stored under the same ID. The
            // per-resource list is touched only when isUpdateResJob is true.
            DicJobSolution[js.ID] = js;
            if (isUpdateResJob) AddResJobSolution(js);
        }
        /// <summary>
        /// 移除JobSolution
        /// </summary>
        /// <param name="js"></param>
        /// <param name="isUpdateResJob">是否更新資源對工作解結構</param>
        public virtual void RemoveJobSolution(JobSolution js, Boolean isUpdateResJob = false)
        {
            // The ID map entry is removed before the per-resource removal. RemoveResJobSolution
            // relies on that order when it compares the two counts.
            DicJobSolution.Remove(js.ID);
            if (isUpdateResJob) RemoveResJobSolution(js);
        }


        /// <summary>
        /// 產生JobSolution(目前的排程)
        /// </summary>
        /// <param name="job"></param>
        public virtual JobSolution GenerateJobSolution(Job job)
        {
            // Copies the job's current times, resource and sub-resources into a new placement,
            // then resolves the barcode codes. The placement is not registered in any pool
            // structure here.
            JobSolution js = new JobSolution();
            js.Job = job;
            js.ToStart = job.From;
            js.ToStartTime = job.StartTime;
            js.ToProductStart = job.ProductStart;
            js.ToProductStartTime = job.ProductionStartTime;
            js.ToProductEnd = job.ProductEnd;
            js.ToProductEndTime = job.ProductionEndTime;
            js.ToEnd = job.To;
            js.ToEndTime = job.EndTime;
            js.ToResID = job.ResourceID;
            js.MouldBarID = job.MouldBarId;
            js.SubResStrategyId = job.SubResStrategysId;
            // Barcode IDs must be in place before SetSubResourceBar, which resolves codes from
            // SubResBarIdList.
            js.AddRangeSubResBar(job.SubResList.Select(p => p.SubResBarId).ToList());
            js.SetSubResourceBar(Sim);
            return js;
        }


        /// <summary>
        /// 附加JobSolution(確保不會重複)
        /// 較快取得含有該JobId
        /// </summary>
        /// <param name="js"></param>
        public void AddLstJobSolution(JobSolution js)
        {
            // Duplicate IDs are ignored, so LstJobSolution holds at most one placement per ID, in
            // insertion order.
            if (LstJobHashSet.Contains(js.ID) == false)
            {
                LstJobHashSet.Add(js.ID);
                LstJobSolution.Add(js);
            }
        }

        /// <summary>
        /// 移除JobSolution
        /// </summary>
        /// <param name="js"></param>
        public void RemoveLstJobSolution(JobSolution js)
        {
            if (LstJobHashSet.Contains(js.ID))
            {
                // RemoveAll matches by ID, so a different object carrying the same ID is removed
                // as well.
                LstJobSolution.RemoveAll(p => p.ID == js.ID);
                LstJobHashSet.Remove(js.ID);
            }
        }

        //--------------------------------以下為JobStep結構客製 start--------------------------------------//
        /// <summary>
        /// 初始化上鎖JobStep結構
        /// </summary>
        /// <param name="jsList"></param>
        public virtual void InitLockJobStep(List<JobSolution> jsList)
        {
            // Each JobStep method in this section does nothing when Sim.Settings.IsPlanStep is
            // false.
            if (Sim.Settings.IsPlanStep)
            {
                JobStepManager.InitLockJobStep(jsList);
            }
        }

        /// <summary>
        /// 設定已處理優化之任務編號
        /// </summary>
        /// <param name="taskIds"></param>
        public virtual void SetOptimizationTaskId(IEnumerable<String> taskIds)
        {
            if (Sim.Settings.IsPlanStep)
            {
                JobStepManager.SetOptimizationTaskId(taskIds);
            }
        }
        /// <summary>
        /// 附加未優化之JobStep資訊 
        /// </summary>
        /// <param name="jobList"></param>
        public virtual void AppendUnOptimizationJobStep(List<Job> jobList)
        {
            if (Sim.Settings.IsPlanStep)
            {
                List<JobStep> jobSteps = JobStepManager.AppendUnOptimizationJobStep(jobList);
                jobSteps.ForEach(p => p.ProjectDetailIndex = this.CurrentSchProjectDetailIndex);
            }
        }
        /// <summary>
        /// 加入JobStep資訊
        /// </summary>
        /// <param name="js">排程解，所需要用到的時間欄位，為冷啟動時間</param>
        public virtual void AddJobStep(JobSolution js)
        {
            if (Sim.Settings.IsPlanStep)
            {
                JobStep jobStep = JobStepManager.AddJobSolution(js);
                jobStep.ProjectDetailIndex = CurrentSchProjectDetailIndex;
            }
        }
        /// <summary>
        /// 重置JobStep
        /// 提高複製操作之排程優先順序，使此排程優先過未優化排程
        /// 避免JobStep結構因單一分析失敗，影響到結構內後續任務
        /// 若為強制排程人工處理，使用此功能重新連結JobStep
        /// </summary>
        /// <param name="js">排程解，所需要用到的時間欄位，為冷啟動時間</param>
        /// <param name="isSwitchDirection">是否為非優先順序排程已經結束</param>
        public virtual void ResetJobStep(JobSolution js, bool isSwitchDirection)
        {
            if (Sim.Settings.IsPlanStep)
            {
                // The reset comes before the re-add as an unoptimized step. Both returned steps
                // are stamped with the current project detail index, and isSwitchDirection is
                // passed through to the re-add.
                JobStep jobStepInit = JobStepManager.ResetJobSolution(js);
                jobStepInit.ProjectDetailIndex = CurrentSchProjectDetailIndex;
                JobStep jobStep = JobStepManager.AddUnOptimizationJobStep(js, isSwitchDirection, CurrentSchProjectDetailIndex);
                jobStep.ProjectDetailIndex = CurrentSchProjectDetailIndex;
            }
        }
        //--------------------------------以下為JobStep結構客製   end--------------------------------------//

        /// <summary>
        /// 依DicJobSolution初始化設備占用任務集合
        /// </summary>
        public virtual void InitResJobSolution()
        {
            // Discards the existing per-resource lists and rebuilds them from DicJobSolution.
            // Placements are grouped by ToResID and each group is added in ascending
            // ToProductStart order; a resource with no placements gets no list.
            DicResJobSolution = new Dictionary<double, JobSolutionSortList<JobSolution>>();
            List<IGrouping<Double, JobSolution>> lstJobGroup = DicJobSolution.Values.GroupBy(p => p.ToResID).ToList();
            foreach (IGrouping<Double, JobSolution> item in lstJobGroup)
            {
                JobSolutionSortList<JobSolution> jobList = new JobSolutionSortList<JobSolution>();
                // These three comparers match the ones AddResJobSolution sets when it creates a
                // list on first use.
                jobList.OperationComparer = new JobSolutionComparer();
                jobList.PreComparer = new JobSolutionPreComparer();
                jobList.NextComparer = new JobSolutionNextComparer();
                jobList.AddRange(item.OrderBy(p => p.ToProductStart));
                DicResJobSolution.Add(item.Key, jobList);
            }
        }
        /// <summary>
        /// 加入JobSolution
        /// 依DicResJobSolution
        /// </summary>
        /// <param name="js"></param>
        protected virtual void AddResJobSolution(JobSolution js)
        {
            // The map is recreated when null, and a resource's list is created the first time a
            // placement on it arrives.
            if (DicResJobSolution == null) DicResJobSolution = new Dictionary<double, JobSolutionSortList<JobSolution>>();
            JobSolutionSortList<JobSolution> jobList = null;
            if (DicResJobSolution.TryGetValue(js.ToResID, out jobList) == false)
            {
                jobList = new JobSolutionSortList<JobSolution>();
                jobList.OperationComparer = new JobSolutionComparer();
                jobList.PreComparer = new JobSolutionPreComparer();
                jobList.NextComparer = new JobSolutionNextComparer();
                DicResJobSolution[js.ToResID] = jobList;
            }
            // Sim.DicAllFacility must hold ToResID. For a resource that allows parallel work, the
            // placement is added through a List<JobSolution> reference. That call binds to the
            // non-virtual List<T>.Add, so it bypasses any Add the sort list declares itself.
            if (Sim.DicAllFacility[js.ToResID].IsAllowParallelism)
            {
                List<JobSolution> plainList = jobList;
                plainList.Add(js);
            }
            else jobList.Add(js);
        }
        /// <summary>
        /// 移除JobSolution
        /// </summary>
        /// <param name="js"></param>
        protected virtual void RemoveResJobSolution(JobSolution js)
        {
            if (DicResJobSolution == null) return;
            JobSolutionSortList<JobSolution> jobList = null;

            if (DicResJobSolution.TryGetValue(js.ToResID, out jobList))
            {
                jobList.Remove(js);
            }
            // After a removal, the total across all resource lists should equal the ID map count;
            // any mismatch triggers a full rebuild from the map. Example: 5 map entries against 6
            // list entries, as when the list removal found nothing, leads to a rebuild. This count
            // walks every list on each removal.
            if (DicResJobSolution.Values.SelectMany(p => p)
                .Count() != this.DicJobSolution.Values.Count)
            {
                InitResJobSolution();
            }
        }

        /// <summary>
        /// 取得目前資源占用之工作
        /// </summary>
        /// <param name="fromTime">開始時間</param>
        /// <param name="resId">設置設備</param>
        /// <returns></returns>
        public virtual JobSolution GetPrevJs(DateTime fromTime, double resId, List<String> lstExclusive)
        {
            // The BeforeTaskDic search accepts tasks ending up to 2 seconds after fromTime, while
            // the in-pool lookup uses fromTime itself. Example: fromTime 08:00:00 accepts a task
            // ending at 08:00:01.
            DateTime startTime = fromTime.AddSeconds(2);
            JobSolution js = null;
            JobSolutionSortList<JobSolution> jobList = null;
            // A resource with no list leaves js null, which sends the search to BeforeTaskDic.
            if (DicResJobSolution.TryGetValue(resId, out jobList))
            {
                js = jobList.GetPreData(fromTime, lstExclusive);
            }
            // Falls back to finished tasks when the pool has nothing before fromTime, or when the
            // found placement is a setup job that starts before ServerNow.
            if (js == null || (js.Job.IsSetUp && js.ToStartTime < ServerNow))
            {
                List<ProductionTask> lstTask = null;
                if (BeforeTaskDic.TryGetValue(resId, out lstTask))
                {
                    // Picks the latest task by production end among those ending by startTime.
                    ProductionTask task = lstTask.Where(p => p.ProductionEndTime <= startTime).OrderByDescending(p => p.ProductionEndTime).FirstOrDefault();
                    // The task must start after the simulation start and differ from the in-pool
                    // candidate. If its ID is already in DicJobSolution, nothing is added and js
                    // stays as found, possibly null.
                    if (task != null && task.StartTime > this.Sim.DateStart && (js == null || js.ID != task.ID))
                    {
                        if (DicJobSolution.ContainsKey(task.ID) == false)
                        {
                            // The new job is built from the task for this one resource, marked
                            // IsSetUp, and registered in the ID map, the resource list and the
                            // JobStep data. DicJobSolution is written directly, so overrides of
                            // AddJobSolution are not invoked. A lookup can therefore change pool
                            // state.
                            var facList = Sim.DicAllFacility.Values.Where(p => p.ID == resId).ToList();
                            Job job = new Job();
                            job.SetProperty(Sim, task);
                            job.InitResData(Sim, facList, task);
                            job.IsSetUp = true;
                            js = GenerateJobSolution(job);
                            DicJobSolution[js.ID] = js;
                            AddResJobSolution(js);
                            AddJobStep(js);
                        }
                    }
                }
            }
            return js;
        }

        /// <summary>
        /// 取得目前資源占用之工作
        /// </summary>
        /// <param name="toTime">完成時間</param>
        /// <param name="resId">設置設備ID</param>
        /// <returns></returns>
        public virtual JobSolution GetNextJs(DateTime toTime, double resId, List<String> lstExclusive)
        {
            JobSolutionSortList<JobSolution> jobList = null;
            // Returns null when the resource has no list. Unlike GetPrevJs, there is no fallback
            // and the pool is never changed.
            if (DicResJobSolution.TryGetValue(resId, out jobList))
            {
                JobSolution js = jobList.GetNextData(toTime, lstExclusive);
                return js;
            }
            else return null;
        }

        /// <summary>
        /// 調整Job相似度
        /// </summary>
        /// <param name="js">工作排程</param>
        public virtual void SetFrontSchedulingScore(JobSolution js)
        {
            // The placement's own ID is excluded so it cannot be found as its own predecessor. The
            // GetPrevJs call may add a finished task to the pool.
            var prevJs = GetPrevJs(js.ToProductStartTime, js.ToResID, new List<string>() { js.ID });
            if (prevJs == null)
            {
                // Without a predecessor the score defaults to 1 out of 10, plus 2 for a mould and
                // 1 per sub-resource bar. Example: a mould and 3 bars give 1 of 15, a
                // SimilarityRate of about 0.067.
                js.FrontSchScore.Similarity = 1;
                js.FrontSchScore.TotalCompare = 10;
                if (js.Job.MouldBarId > 0) js.FrontSchScore.TotalCompare += 2;
                if (js.SubResBarIdList.Count > 0) js.FrontSchScore.TotalCompare += js.SubResBarIdList.Count;
            }
            else
            {
                CompareTask prevCompareTask = prevJs.ToCompareTask();
                CompareTask thisCompareTask = js.ToCompareTask();
                // The returned pair holds the similarity count at index 0 and the number of items
                // compared at index 1.
                int[] similarityResult = Sim.SetTimePool.GetFrontTimeSimilarity(js.ToResID, thisCompareTask, prevCompareTask);
                js.FrontSchScore.Similarity = similarityResult[0];
                js.FrontSchScore.TotalCompare = similarityResult[1];
            }
            // Casting both values to Double avoids integer division. The rate is set before
            // CalOrbitPriority, which receives the whole placement.
            js.FrontSchScore.SimilarityRate = ((Double)js.FrontSchScore.Similarity / (Double)js.FrontSchScore.TotalCompare);
            js.FrontSchScore.CalOrbitPriority(Sim, js, js.ToResID);
        }

        /// <summary>
        /// 調整Job相似度
        /// </summary>
        /// <param name="js">工作排程</param>
        public virtual void SetPostSchedulingScore(JobSolution js)
        {
            // Same steps as the front score, but using production end and the following placement.
            // This path adds no pool entries.
            var nextJs = GetNextJs(js.ToProductEndTime, js.ToResID, new List<string>() { js.ID });
            if (nextJs == null)
            {
                js.PostSchScore.Similarity = 1;
                js.PostSchScore.TotalCompare = 10;
                // The defaults match the front score, except that the mould test reads this
                // placement's MouldBarID.
                if (js.MouldBarID > 0) js.PostSchScore.TotalCompare += 2;
                if (js.SubResBarIdList.Count > 0) js.PostSchScore.TotalCompare += js.SubResBarIdList.Count;
            }
            else
            {
                CompareTask nextCompareTask = nextJs.ToCompareTask();
                CompareTask thisCompareTask = js.ToCompareTask();
                int[] similarityResult = Sim.SetTimePool.GetBehindTimeSimilarity(js.ToResID, thisCompareTask, nextCompareTask);
                js.PostSchScore.Similarity = similarityResult[0];
                js.PostSchScore.TotalCompare = similarityResult[1];
            }
            js.PostSchScore.SimilarityRate = ((Double)js.PostSchScore.Similarity / (Double)js.PostSchScore.TotalCompare);
            js.PostSchScore.CalOrbitPriority(Sim, js, js.ToResID);
        }

        /// <summary>
        /// 清空記憶體資料
        /// </summary>
        public virtual void ClearMemoryData()
        {
            // Drops every reference held by the pool, clearing the JobStepManager first. The
            // placements themselves are left as they are, and the pool cannot be used afterwards.
            this.Sim = null;
            if (this.BeforeTaskDic != null)
            {
                this.BeforeTaskDic.Clear();
                this.BeforeTaskDic = null;
            }
            if (this.DicJobSolution != null)
            {
                this.DicJobSolution.Clear();
                this.DicJobSolution = null;
            }
            if (this.DicResJobSolution != null)
            {
                this.DicResJobSolution.Clear();
                this.DicResJobSolution = null;
            }
            if (this.LstJobSolution != null)
            {
                this.LstJobSolution.Clear();
                this.LstJobSolution = null;
            }
            if (this.LstJobHashSet != null)
            {
                this.LstJobHashSet.Clear();
                this.LstJobHashSet = null;
            }
            if (this.JobStepManager != null)
            {
                this.JobStepManager.ClearMemoryData();
                this.JobStepManager = null;
            }
        }
    }
}
