/*
 * Tracks, for each sub-resource bar ID, the time segments in which that bar is occupied, and uses
 * them to limit the time spaces offered to a job. InitData creates one SubResourceHandle per bar
 * related to the non-setup jobs being optimized, and preloads the occupation of existing tasks
 * outside that set. AddUsed and RemoveUsed then keep the handles in step as jobs are placed or
 * withdrawn. CalculateJobUsableSpace picks bars for each candidate space, GetUsableSpace cuts a
 * space into the pieces that the bars' handles leave free, and IsUsableSpace checks a placement
 * against them. DeepCopyResource gives a separate copy, and ClearMemoryData releases the data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Simulations.Solver.Interfaces;
using CYVIVO.APS.Simulations.Solver.RuleAlgorithm;
using CYVIVO.APS.Common.BinarySorts;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.Schedulings.Attributes;
using CYVIVO.APS.Simulations.Solver.ConstraintResource;

namespace CYVIVO.APS.Simulations.Solver.Impls
{
    /// <summary>
    /// 副资源池
    /// 新加的过程，确保上次约束中加载的数据不会影响
    /// </summary>
    [ConstraintPoint("副资源约束", "", 80, 1, 3)]
    public class SubResourcePool : IResourceLoading, IUsableSpace
    {
        /// <summary>
        /// 副资源字典
        /// </summary>
        protected Dictionary<double, SubResourceHandle> DicSubResourceHandle { get; set; }
        /// <summary>
        /// 副资源数据处理类
        /// </summary>
        protected SubResDataHandle SubResDataHandle { get; set; }

        public SubResourcePool()
        {
            DicSubResourceHandle = new Dictionary<double, SubResourceHandle>();
        }

        /// <summary>
        /// Must run before the other members, because the handle dictionary starts empty and
        /// lookups silently skip bars that have no handle.
        /// </summary>
        public void InitData(SolutionManagement sm)
        {
            var sim = sm.Sim;
            var opPool = sm.OptimizationJobPool;
            // IDs of the non-setup jobs being optimized. Their own sub-resource records are
            // excluded below, because their occupation is added through AddUsed as they are
            // placed.
            var setIds = new HashSet<string>(opPool.DicJob.Values.Where(p => !p.IsSetUp).Select(p => p.ID));
            var lstAllTask = sim.DicAllProdTask.Values.Where(x => x.OperateType != DBOperateType.delete)
                .ToList();
            //只有状态为计算出来的任务才需要处理，
            //排除工序剩余生产任务
            var lstSubRes = lstAllTask.Where(x => x.Status != TaskPlanStatus.拆单
                                                  && !setIds.Contains(x.ID))
                .SelectMany(p => p.SubResList).ToList();

            var startTime = sm.GetStartDate();

            //(1)查询资源占用作业的工艺、工序信息
            Dictionary<double, double> dicRelResourceBarId = new Dictionary<double, double>();
            // Collects every bar related to a non-setup job. When two jobs report the same bar,
            // the first value seen is kept and later passed to the handle constructor.
            foreach (var tmpJob in sm.OptimizationJobPool.DicJob.Values)
            {
                if (tmpJob.IsSetUp)
                {
                    continue;
                }
                tmpJob.GetRelSubResourceBar().ForEach(p => {
                    if (!dicRelResourceBarId.ContainsKey(p.Key)) dicRelResourceBarId.Add(p.Key, p.Value);
                });
            }
            var dicSubResList = lstSubRes.GroupBy(p => p.SubResBarId).ToDictionary(p => p.Key, p => p.ToList());
            //(2)查询已占用副资源的生产数据
            foreach (var kv in dicRelResourceBarId)
            {
                //(3)初始化副资源对象
                var subResourceHandle = new SubResourceHandle(kv.Key, kv.Value, AlgorithmMarking.OPTIMIZATION);
                // Indexing replaces any handle left from an earlier InitData call, so occupation
                // from a previous load does not carry over.
                DicSubResourceHandle[kv.Key] = subResourceHandle;

                List<ProductionTaskSubRes> subResList = null;
                if (!dicSubResList.TryGetValue(kv.Key, out subResList))
                    continue;
                // Occupying tasks are loaded in order of start time and then end time. They are
                // added straight to LstUsed rather than through AddUsed.
                var tmpLst = subResList.Select(p => sim.DicAllProdTask[p.TaskPlanID])
                    .OrderBy(p => p.StartTime).ThenBy(p => p.EndTime).ToList();
                foreach (var pTask in tmpLst)
                {
                    // For example, with a start date of 08:00, a task ending at 07:30 is skipped,
                    // while one running 07:30–09:00 is kept in full.
                    if (pTask.EndTime < startTime)
                        continue; //副资源占用任务已完成，不纳入排程计算
                    var pTimeSegment = new TimeSegment()
                    {
                        ResourceID = pTask.ResourceID,
                        SubResourceBarID = kv.Key,
                        JobId = pTask.ID,
                        FromTime = pTask.StartTime,
                        ToTime = pTask.EndTime
                    };
                    // Fills the segment's remaining fields from the simulation for the task's
                    // resource, before the segment is stored.
                    pTimeSegment.InitByTime(sim, pTimeSegment.ResourceID);

                    subResourceHandle.LstUsed.Add(pTimeSegment);
                }
            }
        }
        /// <summary>
        /// 深拷贝副资源数据
        /// </summary>
        /// <returns></returns>
        public IResourceLoading DeepCopyResource()
        {
            // SubResDataHandle is not copied. The copy creates its own on its first
            // CalculateJobUsableSpace call, bound to its own handles.
            var newSubResourcePoo = new SubResourcePool();
            foreach (var handle in this.DicSubResourceHandle)
            {
                var newSubResourceHandle = handle.Value.DeepCopyResource();
                newSubResourcePoo.DicSubResourceHandle.Add(handle.Key, newSubResourceHandle);
            }
            return newSubResourcePoo;
        }

        /// <summary>
        /// 添加已用资源
        /// </summary>
        /// <param name="job"></param>
        /// <param name="jobSolution"></param>
        /// <param name="addType"></param>
        public void AddUsed(Job job, JobSolution jobSolution, int addType = 0)
        {
            // Only optimization jobs are recorded, and only for addType 0 or 2; any other call
            // returns without change.
            if (job.AlgorithmMarking != AlgorithmMarking.OPTIMIZATION
                || (addType != 0 && addType != 2))
                return;

            List<double> subResourceBarIds = null;
            double tempResourceId = job.ResourceID, from = job.From, to = job.To;
            DateTime tempFrom = job.StartTime, tempTo = job.EndTime;

            //任务未排产时，采用拆分时的信息
            if (job.ResourceID == tempResourceId)
                subResourceBarIds = job.SubResList.Select(p => p.SubResBarId).ToList();

            //任务已排产，采用排产时的信息
            if (jobSolution != null)
            {
                // A placed job's resource, positions and times replace the job's own, so the
                // recorded segment matches where the solution put it.
                tempResourceId = jobSolution.ToResID;
                from = jobSolution.ToStart;
                to = jobSolution.ToEnd;
                tempFrom = jobSolution.ToStartTime;
                tempTo = jobSolution.ToEndTime;
                if (jobSolution.SubResBarIdList.Count > 0)
                    subResourceBarIds = jobSolution.SubResBarIdList;
            }

            if (subResourceBarIds != null && subResourceBarIds.Count > 0)
            {
                var dicRelSub = job.GetRelSubResourceBar(); //工序的所有相关副资源
                foreach (var id in subResourceBarIds)
                {
                    var tempSegment = new TimeSegment(from, to, tempFrom, tempTo)
                    {
                        ResourceID = tempResourceId,
                        SubResourceBarID = id,
                        JobId = job.ID
                    };

                    SubResourceHandle subResHandle = null;
                    // A handle is created on demand only for bars that the job lists as related.
                    // Other bars without a handle are silently not recorded.
                    if (!DicSubResourceHandle.TryGetValue(id, out subResHandle) && dicRelSub.ContainsKey(id))
                    {
                        subResHandle = new SubResourceHandle(id, dicRelSub[id], AlgorithmMarking.OPTIMIZATION);
                        DicSubResourceHandle.Add(id, subResHandle);
                    }
                    if (subResHandle != null)
                    {                       
                        subResHandle.AddUsed(tempSegment);
                    }               
                }
            }
        }
        /// <summary>
        /// 移除已用资源
        /// </summary>
        /// <param name="job"></param>
        /// <param name="jobSolution"></param>
        /// <param name="removeType"></param>
        public void RemoveUsed(Job job, JobSolution jobSolution, int removeType = 0)
        {
            // Uses the same filter and the same source of resource, times and bars as AddUsed, so
            // a removal matches the segment that was added.
            if (job.AlgorithmMarking != AlgorithmMarking.OPTIMIZATION
                || (removeType != 0 && removeType != 2))
                return;

            List<double> subResourceBarIds = null;
            double tempResourceId = job.ResourceID, from = job.From, to = job.To;
            DateTime tempFrom = job.StartTime, tempTo = job.EndTime;

            //任务未排产时，采用拆分时的信息
            if (job.ResourceID == tempResourceId)
                subResourceBarIds = job.SubResList.Select(p => p.SubResBarId).ToList();

            //任务已排产，采用排产时的信息
            if (jobSolution != null)
            {
                tempResourceId = jobSolution.ToResID;
                from = jobSolution.ToStart;
                to = jobSolution.ToEnd;
                tempFrom = jobSolution.ToStartTime;
                tempTo = jobSolution.ToEndTime;
                if (jobSolution.SubResBarIdList.Count > 0)
                    subResourceBarIds = jobSolution.SubResBarIdList;
            }

            if (subResourceBarIds != null && subResourceBarIds.Count > 0)
            {
                foreach (var id in subResourceBarIds)
                {
                    SubResourceHandle subResHandle = null;
                    // Unlike AddUsed, no handle is created here, so bars without a handle are
                    // skipped.
                    if (DicSubResourceHandle.TryGetValue(id, out subResHandle))
                    {
                        var tempSegment = new TimeSegment(from, to, tempFrom, tempTo)
                        {
                            ResourceID = tempResourceId,
                            SubResourceBarID = id,
                            JobId = job.ID
                        };
                        subResHandle.RemoveUsed(tempSegment);
                    }
                }
            }
        }

        /// <summary>
        /// 计算工序的可用时间段副资源约束
        /// </summary>
        /// <param name="solution"></param>
        /// <param name="job"></param>
        /// <param name="lstSpaces"></param>
        /// <returns></returns>
        public List<TimeSegment> CalculateJobUsableSpace(Solution solution, Job job, List<TimeSegment> lstSpaces)
        {
            var jobResPool = solution.JobResultPool;
            // Created once, for the first solution passed, and reused on later calls until
            // ClearMemoryData resets it.
            if (SubResDataHandle == null)
            {
                SubResDataHandle = new SubResDataHandle(this.DicSubResourceHandle, solution);
            }
            List<TimeSegment> result = new List<TimeSegment>();
            foreach (var ts in lstSpaces)
            {
                double resource_id = ts.ResourceID;
                // A job with no sub-resource strategy on this resource passes the space through
                // unchanged.
                if (job.GetSubResStrategyId(resource_id) <= 0)
                {
                    result.Add(ts);
                    continue;
                }
                // Keeps the space's end from before bar selection, for use in the adjustment
                // below.
                var tempTs = ts.DeepCopy();
                //①设置工序的占用副资源条码
                if (SubResDataHandle.SetOptimalSubResourceBar(resource_id, job, ts, solution.SchProjectDetailModel.IsIgnoreSubRes))
                {
                    // When the next job on the resource is in setup, its setup starts within
                    // 0.0006 of this space's end, and it uses every bar chosen here, the space end
                    // moves to that job's production start, capped at the saved end.
                    var tempJs = jobResPool.GetNextJs(ts.ToTime, resource_id, new List<string>());
                    if (tempJs != null && tempJs.ToStart != tempJs.ToProductStart
                        && Math.Abs(tempJs.ToStart - ts.To) < 0.0006 &&
                        tempJs.SubResBarIdList.Intersect(ts.SubResBarIdList).Count() == ts.SubResBarIdList.Count)
                    { //后工序准备中，且准备时间开始时间离当前时间片段结束时间相差不多（几毫秒内），算作相同
                        // For example, with a space end of 100, a next setup starting at 100.0003
                        // and production starting at 110: a saved end of 120 gives an end of 110,
                        // and a saved end of 105 gives 105.
                        if (tempJs.ToProductStart > tempTs.To)
                        {
                            ts.To = tempTs.To;
                            ts.ToTime = tempTs.ToTime;
                        }
                        else
                        {
                            ts.To = tempJs.ToProductStart;
                            ts.ToTime = tempJs.ToProductStartTime;
                        }
                    }
                    result.Add(ts);
                }
            }
            return result;
        }

        /// <summary>
        /// 生成副资源可用空间
        /// </summary>
        /// <param name="solution"></param>
        /// <param name="job"></param>
        /// <param name="ts"></param>
        /// <returns></returns>
        public List<TimeSegment> GetUsableSpace(Solution solution, Job job, TimeSegment ts)
        {
            List<TimeSegment> finalResult = new List<TimeSegment>();
            finalResult.Add(ts);
            // A space with no bars is only valid when the job has no sub-resource strategy on its
            // resource. In that case ts is returned alone.
            if (ts.SubResBarIdList.IsNullOrEmpty())
            { //未指定副资源条码，则验证工序是否设置副资源策略
                if (job.GetSubResStrategyId(ts.ResourceID) > 0)
                {
                    throw new ValidationException("时间片段失去副资源条码信息");
                }
            }
            else
            {
                List<double> lstTempIds = ts.SubResBarIdList.Where(p => DicSubResourceHandle.ContainsKey(p)).ToList();
                // Bars are applied one after another. Each bar splits every piece left by the bars
                // before it, so the result holds only the time that all handled bars leave free.
                // An empty result for one bar leaves nothing for later bars.
                foreach (var tempId in lstTempIds)
                {
                    List<TimeSegment> allResult = new List<TimeSegment>();
                    foreach (var tempTs in finalResult)
                    {
                        SubResourceHandle subHandle = null;
                        if (DicSubResourceHandle.TryGetValue(tempId, out subHandle))
                        {
                            // The reserves are worked out from the whole input space, not from the
                            // current piece, so every piece gets the same front and rear margins.
                            double frontReserve = subHandle.GetFrontReserve(job, ts, ts.MouldBarID,
                                ts.SubResBarIdList, solution);
                            double postReserve = subHandle.GetPostReserve(job, ts, ts.MouldBarID, ts.SubResBarIdList,
                                solution);
                            //生成副资源的可用空间
                            List<TimeSegment> result = subHandle.GetAvailableSpace(tempTs, 0, frontReserve,
                                postReserve, solution);
                            allResult.AddRange(result);
                        }
                    }
                    finalResult = allResult;
                }
            }
            return finalResult;
        }
        /// <summary>
        /// 是否满足空间
        /// </summary>
        /// <param name="solution"></param>
        /// <param name="job"></param>
        /// <param name="ts"></param>
        /// <returns></returns>
        public bool IsUsableSpace(Solution solution, Job job, TimeSegment ts)
        {
            bool isUsable = true;
            // Bars without a handle are ignored, and an empty bar list counts as usable. The loop
            // stops at the first handle that reports the segment unavailable.
            foreach (var id in ts.SubResBarIdList)
            {
                SubResourceHandle subHandle = null;
                if (DicSubResourceHandle.TryGetValue(id, out subHandle))
                {
                    isUsable = subHandle.AvailableSpace(ts);
                    if (!isUsable) break;
                }
            }
            return isUsable;
        }

        /// <summary>
        /// 验证副资源排序是否完整
        /// </summary>
        /// <returns></returns>
        public virtual bool ValidateSortList()
        {
            bool success = true;
            if (DicSubResourceHandle != null)
                DicSubResourceHandle.ForEach(p =>
                {
                    if (!p.Value.ValidateSortList())
                        success = false;
                });
            return success;
        }

        /// <summary>
        /// 清除内存数据
        /// </summary>
        public virtual void ClearMemoryData()
        {
            if (DicSubResourceHandle != null)
            {
                DicSubResourceHandle.Values.ForEach(p => p.ClearMemoryData());
                DicSubResourceHandle.Clear();
                // The dictionary is set to null, and of the methods here only ValidateSortList and
                // ClearMemoryData check for that. InitData does not recreate it.
                DicSubResourceHandle = null;
            }
            SubResDataHandle = null;
        }
    }
}
