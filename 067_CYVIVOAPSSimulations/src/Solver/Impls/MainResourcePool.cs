/*
 * Keeps, for each facility, the time blocks its main resource can still be used in, keyed by
 * facility ID. InitData builds one MainResourceHandle per eligible facility from that facility's
 * actual work time. AddUsed and RemoveUsed then book or release a job's production interval on the
 * handle for its resource. The space queries read those handles and cut out the job's
 * stop-production segments. DeepCopyResource clones every handle so a candidate solution can
 * change its copy without touching this pool. ClearMemoryData leaves the dictionary null, so
 * InitData must run again before the pool is used.
 */
using CYVIVO.APS.Common.Schedulings.Attributes;
using CYVIVO.APS.Simulations.Solver.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Simulations.Solver.ConstraintResource;
using CYVIVO.APS.Simulations.Solver.RuleAlgorithm;
using CYVIVO.Data;

namespace CYVIVO.APS.Simulations.Solver.Impls
{
    /// <summary>
    ///  主资源池
    /// </summary>
    [ConstraintPoint("主资源约束", "", 50, 1, 3)]
    public class MainResourcePool : IResourceLoading, IUsableSpace, IMainUsableSpace
    {
        /// <summary>
        /// 记录资源可用的所有时间
        /// </summary>
        protected Dictionary<double, MainResourceHandle> DicResourceHandle { get; set; }
        /// <summary>
        /// 无参构造函数
        /// </summary>
        public MainResourcePool()
        {
            DicResourceHandle = new Dictionary<double, MainResourceHandle>();
        }

        public void InitData(SolutionManagement sm)
        {
            // Replacing the dictionary discards handles from any earlier call, so calling InitData
            // twice rebuilds the pool rather than merging into it.
            DicResourceHandle = new Dictionary<double, MainResourceHandle>();
            var lstFas = sm.LstFas;
            var sim = sm.Sim;
            // Facility IDs that the simulation does not know are dropped silently here instead of
            // causing a lookup failure.
            var lstFa = sm.OptimizationFaList.Where(p=>sim.DicAllFacility.ContainsKey(p)).Select(p => sim.DicAllFacility[p]).ToList();

            // Collects the IDs of jobs whose IsSetUp is false and hands the same set to every
            // handle's InitData.
            var setupJob = new HashSet<string>(sm.OptimizationJobPool.DicJob.Values.Where(p => !p.IsSetUp).Select(p => p.ID));

            var earStartTime = sm.GetStartDate();
            //忽略所有不合格的资源
            foreach (var fa in lstFa)
            {
                // Because && binds tighter than ||, a hidden facility is always skipped, and an
                // empty LstFas applies no membership filter at all.
                if (lstFas.Any() && !lstFas.Contains(fa) || fa.Visible == false)
                    continue;

                var rh = new MainResourceHandle(fa.ID, fa.IsAllowParallelism);
                // Work time is measured from the solution's start date, so every handle begins
                // from the same earliest time.
                var actualWorkTime = sim.FacilityController.GetActualWorkTime(fa, earStartTime);
                rh.InitData(sim, setupJob, actualWorkTime);
                // Summaries are computed before the handle is stored, so any handle in the
                // dictionary has its range values ready.
                rh.SummaryRangeValue();
                // Assigning through the indexer lets a repeated facility ID overwrite the earlier
                // handle instead of throwing.
                DicResourceHandle[fa.ID] = rh;
            }
        }
        public IResourceLoading DeepCopyResource()
        {
            var tempPool = new MainResourcePool();
            foreach (var item in this.DicResourceHandle)
            {
                var temp = item.Value.DeepCopyResource();
                // Each copied handle is summarized again, so the copy's range values come from its
                // own copied spaces.
                temp.SummaryRangeValue();
                tempPool.DicResourceHandle.Add(item.Key, temp);
            }

            return tempPool;
        }
        public void AddUsed(Job job, JobSolution jobSolution, int addType = 0)
        {
            // Any other type leaves the pool unchanged.
            if (addType != 0 && addType != 1)
                return;

            double resID = job.ResourceID;
            //fromTime和toTime 不含换型因素
            double fromTime = job.ProductStart;
            double toTime = job.ProductEnd;
            DateTime fromDateTime = job.ProductionStartTime;
            DateTime toDateTime = job.ProductionEndTime;

            // When a jobSolution is given, its target resource and times replace the job's own, so
            // the booking lands on the resource the job is being moved to.
            if (jobSolution != null)
            {
                resID = jobSolution.ToResID;
                fromTime = jobSolution.ToProductStart;
                toTime = jobSolution.ToProductEnd;
                fromDateTime = jobSolution.ToProductStartTime;
                toDateTime = jobSolution.ToProductEndTime;
            }

            // A resource that was filtered out during InitData has no handle, and the booking is
            // silently ignored.
            if (DicResourceHandle.TryGetValue(resID, out MainResourceHandle res))
            {
                TimeSegment ts = new TimeSegment(fromTime, toTime, fromDateTime, toDateTime);
                ts.ResourceID = resID;
                res.AddUsed(ts);
            }
        }
        /// <summary>
        /// Builds the segment exactly as AddUsed does, so releasing a booking needs the same job
        /// and jobSolution values that created it.
        /// </summary>
        public void RemoveUsed(Job job, JobSolution jobSolution, int removeType = 0)
        {
            if (removeType != 0 && removeType != 1)
                return;

            double resID = job.ResourceID;
            //fromTime和toTime 不含换型因素
            double fromTime = job.ProductStart;
            double toTime = job.ProductEnd;
            DateTime fromDateTime = job.ProductionStartTime;
            DateTime toDateTime = job.ProductionEndTime;

            if (jobSolution != null)
            {
                resID = jobSolution.ToResID;
                fromTime = jobSolution.ToProductStart;
                toTime = jobSolution.ToProductEnd;
                fromDateTime = jobSolution.ToProductStartTime;
                toDateTime = jobSolution.ToProductEndTime;
            }

            if (DicResourceHandle.TryGetValue(resID, out MainResourceHandle res))
            {
                TimeSegment ts = new TimeSegment(fromTime, toTime, fromDateTime, toDateTime);
                ts.ResourceID = resID;
                res.RemoveUsed(ts);
            }
        }
        public List<TimeSegment> CalculateJobUsableSpace(Solution solution, Job job, List<TimeSegment> lstSpaces)
        {
            return CalculateUsableSpace(solution, job, lstSpaces);
        }
        /// <summary>
        /// When limitDuration is given, it is the required duration for every space; otherwise the
        /// duration is worked out per space from the job's resource limit consumption between that
        /// space's bounds.
        /// </summary>
        private List<TimeSegment> CalculateUsableSpace(Solution solution, Job job, List<TimeSegment> lstSpaces, double? limitDuration = null)
        {
            var sim = solution.Sim;
            var temp = new List<TimeSegment>();
            foreach (var item in lstSpaces)
            {
                var resId = item.ResourceID;
                List<TimeSegment> stopProductTs = job.GetStopProductTimeSegment(sim, resId,solution.CanStrat);
                MainResourceHandle res = null;
                double needDuration = 0;
                if (limitDuration.HasValue)
                    needDuration = limitDuration.Value;
                else
                    needDuration = job.GetResourceLimitConsumption(sim, resId, item.FromTime, item.ToTime);
                // Spaces on resources without a handle add nothing to the result.
                if (DicResourceHandle.TryGetValue(item.ResourceID, out res))
                {
                    List<TimeSegment> usableTs = res.GetUsableSpace(item, needDuration);
                    if (stopProductTs.Any())
                    {
                        foreach (TimeSegment p in usableTs)
                        {
                            // Each usable block is split further by removing the job's
                            // stop-production segments, keeping needDuration as the duration
                            // passed for the remaining pieces.
                            List<TimeSegment> usable = p.ExcludeTimeSegment(stopProductTs, needDuration, sim);
                            temp.AddRange(usable);
                        }
                    }
                    else
                    {
                        temp.AddRange(usableTs);
                    }
                }
            }
            return temp;
        }
        /// <summary>
        /// 获取可用时间区间,进工序使用,不包含停产时间
        /// </summary>
        /// <param name="solution">候选解</param>
        /// <param name="job">工序</param>
        /// <param name="ts">初始化查询区间</param>
        /// <returns></returns>
        public List<TimeSegment> GetUsableSpace(Solution solution, Job job, TimeSegment ts)
        {
            // Passing 0 skips the per-space consumption calculation, so the handle is asked for
            // space with no required duration.
            return CalculateUsableSpace(solution, job, new List<TimeSegment>() { ts }, 0);
        }
        /// <summary>
        /// 获取资源可用的所有时间块(一机多能专用)
        /// </summary>
        /// <param name="sim">仿真场景</param>
        /// <param name="resId">resId</param>
        /// <param name="startTime">开始时间</param>
        /// <returns></returns>
        public List<TimeSegment> GetResourceUsableSpace(Simulation sim, double resId, DateTime startTime)
        {
            var lst = new List<TimeSegment>();
            if (DicResourceHandle.TryGetValue(resId, out MainResourceHandle res))
            {
                foreach (var item in res.LstSpace)
                {
                    // Returns copies, so callers can change them without altering the handle's own
                    // spaces.
                    if (item.FromTime >= startTime)
                    {
                        var it = item.DeepCopy();
                        lst.Add(it);
                    }
                    else if (item.FromTime < startTime && startTime < item.ToTime)
                    {
                        var it = item.DeepCopy();
                        double waitHours = sim.CalPool.CalculateWorkHours(resId, item.FromTime, startTime, false);
                        it.From += waitHours;
                        it.FromTime = startTime;
                        lst.Add(it);
                    }
                    else if (item.ToTime <= startTime)
                    {
                        continue;
                    }
                }
            }
            return lst;
        }
        public bool IsUsableSpace(Solution solution, Job job, TimeSegment ts)
        {
            if (DicResourceHandle.TryGetValue(ts.ResourceID, out MainResourceHandle res))
            {
                return res.AvailableSpace(ts);
            }
            else
                return true;
        }

        public virtual bool ValidateSortList()
        {
            var success = true;
            if (DicResourceHandle != null)
            {
                // The &= still runs ValidateSortList on every handle after a failure, and the
                // result is false if any one of them fails.
                DicResourceHandle.ForEach(p => { success &= p.Value.ValidateSortList(); });
            }
            return success;
        }
        public void ClearMemoryData()
        {
            if (DicResourceHandle != null)
            {
                DicResourceHandle.Values.ForEach(p => p.ClearMemoryData());
                DicResourceHandle.Clear();
                // Setting the dictionary to null makes later AddUsed or space queries fail until
                // InitData creates a new dictionary.
                DicResourceHandle = null;
            }
        }
    }
}
