/*
 * Widens each candidate segment on a resource that does not allow parallel processing, so the
 * job's own front and post changeover time fits around its processing. The front step takes this
 * job's front time against the previous planned job and extends the start earlier, but not before
 * that job's production end plus its post time. The post step mirrors this for the end, using the
 * next job's production start less its front time. Each extension is passed through the solution's
 * IResourceLoading constraints in turn, and the bound moves only if some part of it survives all
 * of them. No segment is dropped, and segments are edited in place.
 */
#region Using

using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.Schedulings.Attributes;
using CYVIVO.APS.Simulations.Solver.ConstraintResource;
using CYVIVO.APS.Simulations.Solver.Interfaces;
using WaitingContainer = System.Collections.Generic.Dictionary<double, System.Collections.Generic.List<CYVIVO.APS.Simulations.Solver.ConstraintResource.TimeSegment>>;

#endregion Using

namespace CYVIVO.APS.Simulations.Solver.Impls
{
    /// <summary>
    /// 为job找可用的空间
    /// </summary>    
    [ConstraintPoint("前后工序忽略转产约束", "", 90, 1, 3)]
    public class ProcessTransferUsableSpace : IUsableSpace
    {
        #region 属性变量

        /// <summary>
        /// Tolerance used when checking that a returned piece still touches the original segment
        /// bound.
        /// </summary>
        private double AccuracyValue
        {
            get { return RuleParameter.AccuracyValue; }
        }

        #endregion 属性变量

        #region 重载方法

        #region IProductPlanSolverConstraint methods

        public List<TimeSegment> CalculateJobUsableSpace(Solution solution, Job job, List<TimeSegment> lstSpaces)
        {
            var sim = solution.Sim;
            var resultSpaces = new List<TimeSegment>();
            var loadings = solution.CurrSpaceConstraints.OfType<IResourceLoading>().ToList();

            foreach (var tmpSpace in lstSpaces)
            {
                var resId = tmpSpace.ResourceID;
                //如果资源可以并行加工那么当前可用空间就还是默认的计算空间
                if (sim.DicAllFacility[resId].IsAllowParallelism)
                {
                    resultSpaces.Add(tmpSpace);
                    continue;
                }

                // The front step runs first; the post step finds its next job from ToTime, which
                // the front step does not change.
                UpdateTimeSegmentByFrontTime(solution, job, tmpSpace, loadings);
                UpdateTimeSegmentByPostTime(solution, job, tmpSpace, loadings);
                resultSpaces.Add(tmpSpace);
            }
            return resultSpaces;
        }

        /// <summary>
        /// Moves tmpSpace.From and FromTime earlier by up to this job's front time, limited by the
        /// previous job and by what the loadings accept.
        /// </summary>
        protected virtual void UpdateTimeSegmentByFrontTime(Solution solution, Job job, TimeSegment tmpSpace, List<IResourceLoading> constraintLoading)
        {
            var jsPool = solution.JobResultPool;
            var sim = solution.Sim;
            var resId = tmpSpace.ResourceID;
            //获取资源当前正式的上一个工单
            var prevJs = jsPool.GetPrevJs(tmpSpace.FromTime, resId, new List<string>());
            var prevJob = prevJs?.Job;
            CompareTask preCompare = null;
            var thisCompare = job.ToCompareTask(sim, tmpSpace.MouldBarID, tmpSpace.SubResBarIdList);
            double prevTransTime = 0;
            if (prevJs != null)
            {
                preCompare = prevJs.ToCompareTask();
                if (prevJob.HasPostTime(sim, resId, preCompare, thisCompare))
                {
                    prevTransTime = prevJob.GetPostTime(sim, resId, preCompare, thisCompare);
                }
            }
            //转产时间计算逻辑
            //3、当前工单对应前序工序有前置传送时（主副资源调序会出现两个连续的工单），转产时间应该是：之前的计划转产时间 + 当前工序对应前续衔接工序的传送时间；
            if (job.HasFrontTime(sim, resId, thisCompare, preCompare))
            {
                // This job's front time against the previous job; it is taken only when the job
                // reports one, and only a positive value widens the segment.
                var cmptoFrtime = job.GetFrontTime(sim, resId, thisCompare, preCompare);
                if (cmptoFrtime > 0)
                {
                    //前移一定时间，从后到前人移，不能超过prejs工单的产品结束时间
                    var fromTime = tmpSpace.From - cmptoFrtime;
                    // Example: From 20 and front time 3 give 17. If the previous job ends
                    // production at 18 with post time 1, the limit 19 applies and the extension is
                    // 1h.
                    if (prevJs != null && fromTime < prevJs.ToProductEnd + prevTransTime)
                    {
                        fromTime = prevJs.ToProductEnd + prevTransTime;
                    }

                    if (tmpSpace.From > fromTime)
                    {
                        //创建一个虚拟的空间，一会为这个空间找可用的空间，直到找到满足这个空间时间的第一个可用区域为止
                        var newTimeSegment = this.CreateCurrJsFrontTimeSegment(job, sim, tmpSpace, tmpSpace.From - fromTime);
                        foreach (var loading in constraintLoading)
                        {
                            // Each loading gets the piece chosen by the loading before it.
                            // LastOrDefault takes the latest piece whose end is no more than
                            // AccuracyValue before the original start, so the extension stays
                            // attached to the segment; no such piece stops the chain.
                            var retSpaces = loading.GetUsableSpace(solution, job, newTimeSegment);
                            newTimeSegment = retSpaces.LastOrDefault(p => p.To - tmpSpace.From > -this.AccuracyValue);
                            if (newTimeSegment == null)
                            {
                                break;
                            }
                        }
                        // The start moves only when a piece survived every loading; with no
                        // loadings the full extension applies.
                        if (newTimeSegment != null)
                        {
                            tmpSpace.From = newTimeSegment.From;
                            tmpSpace.FromTime = newTimeSegment.FromTime;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the extension segment that ends at the current start and reaches offset hours
        /// before it, tagged with this job's ID and the segment's resource and mould bar, with the
        /// sub-resource list copied.
        /// </summary>
        private TimeSegment CreateCurrJsFrontTimeSegment(Job job, Simulation sim, TimeSegment tmpSpace, double offset)
        {
            var newTimeSegment = new TimeSegment();
            newTimeSegment.To = tmpSpace.From;
            newTimeSegment.ToTime = tmpSpace.FromTime;
            newTimeSegment.From = tmpSpace.From - offset;
            newTimeSegment.FromTime = sim.CalPool.CalculateOffsetDateTime(tmpSpace.ResourceID, tmpSpace.FromTime, -offset, true);
            newTimeSegment.JobId = job.ID;
            newTimeSegment.ResourceID = tmpSpace.ResourceID;
            newTimeSegment.MouldBarID = tmpSpace.MouldBarID;
            newTimeSegment.SubResBarIdList = new List<double>();
            tmpSpace.SubResBarIdList.ForEach(p => newTimeSegment.SubResBarIdList.Add(p));
            return newTimeSegment;
        }

        /// <summary>
        /// Moves tmpSpace.To and ToTime later by up to this job's post time, limited by the next
        /// job and by what the loadings accept.
        /// </summary>
        protected virtual void UpdateTimeSegmentByPostTime(Solution solution, Job job, TimeSegment tmpSpace, List<IResourceLoading> constraintLoading)
        {
            var jsPool = solution.JobResultPool;
            var sim = solution.Sim;
            var resId = tmpSpace.ResourceID;
            JobSolution nextJs = jsPool.GetNextJs(tmpSpace.ToTime, resId, new List<string>());
            var nextJob = nextJs?.Job;
            var thisCompare = job.ToCompareTask(sim, tmpSpace.MouldBarID, tmpSpace.SubResBarIdList);
            CompareTask nextCompare = null;
            double nextTransTime = 0;
            if (nextJs != null)
            {
                nextCompare = nextJs.ToCompareTask();
                if (nextJob.HasFrontTime(sim, resId, nextCompare, thisCompare))
                {
                    nextTransTime = nextJob.GetFrontTime(sim, resId, nextCompare, thisCompare);
                }
            }
            //2、当前工单对应后序工序有后置传送时（主副资源调序会出现两个连续的工单），转产时间应该是：之前的计划转产时间 + 当前工序对应后续衔接工序的传送时间；
            if (job.HasPostTime(sim, resId, thisCompare, nextCompare))
            {
                // This job's post time against the next job; only a positive value widens the
                // segment.
                var comptoPtime = job.GetPostTime(sim, resId, thisCompare, nextCompare);
                if (comptoPtime > 0)
                {
                    //后移一定时间，但是不能超过nextjs的产品初时间
                    var toTime = tmpSpace.To + comptoPtime;
                    // Example: To 30 and post time 4 give 34. If the next job starts production at
                    // 33 with front time 1, the limit 32 applies and the extension is 2h.
                    if (nextJs != null && toTime > nextJs.ToProductStart - nextTransTime)
                    {
                        toTime = nextJs.ToProductStart - nextTransTime;
                    }

                    if (tmpSpace.To < toTime)
                    {
                        //创建一个虚拟的空间，一会为这个空间找可用的空间，直到找到满足这个空间时间的第一个可用区域为止
                        var newTimeSegment = this.CreateCurrJsPostTimeSegment(job, sim, tmpSpace, toTime - tmpSpace.To);
                        foreach (var loading in constraintLoading)
                        {
                            var retSpaces = loading.GetUsableSpace(solution, job, newTimeSegment);
                            // The latest piece starting no more than AccuracyValue after the
                            // original end is kept, so the extension stays joined to the segment.
                            newTimeSegment = retSpaces.LastOrDefault(p => tmpSpace.To - p.From > -this.AccuracyValue);
                            if (newTimeSegment == null)
                            {
                                break;
                            }
                        }
                        if (newTimeSegment != null)
                        {
                            tmpSpace.To = newTimeSegment.To;
                            tmpSpace.ToTime = newTimeSegment.ToTime;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the extension segment that starts at the current end and lasts offset hours, with
        /// the date end offset through the calendar and the sub-resource list copied.
        /// </summary>
        private TimeSegment CreateCurrJsPostTimeSegment(Job job, Simulation sim, TimeSegment tmpSpace, double offset)
        {
            var newTimeSegment = new TimeSegment();
            newTimeSegment.From = tmpSpace.To;
            newTimeSegment.FromTime = tmpSpace.ToTime;
            newTimeSegment.To = tmpSpace.To + offset;
            newTimeSegment.ToTime = sim.CalPool.CalculateOffsetDateTime(tmpSpace.ResourceID, tmpSpace.ToTime, offset, true);
            newTimeSegment.JobId = job.ID;
            newTimeSegment.ResourceID = tmpSpace.ResourceID;
            newTimeSegment.MouldBarID = tmpSpace.MouldBarID;
            newTimeSegment.SubResBarIdList = new List<double>();
            tmpSpace.SubResBarIdList.ForEach(p => newTimeSegment.SubResBarIdList.Add(p));
            return newTimeSegment;
        }
        /// <summary>
        /// This constraint acts only through CalculateJobUsableSpace; a single segment is returned
        /// as is and always counts as usable.
        /// </summary>
        public List<TimeSegment> GetUsableSpace(Solution solution, Job job, TimeSegment ts)
        {
            return new List<TimeSegment>() { ts };
        }

        public bool IsUsableSpace(Solution solution, Job job, TimeSegment ts)
        {
            return true;
        }
        #endregion IProductPlanSolverConstraint methods
        #endregion 重载方法
    }
}
