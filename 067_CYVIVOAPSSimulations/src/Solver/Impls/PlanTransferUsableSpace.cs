/*
 * Narrows each candidate segment on a resource so the job leaves room for changeover with the
 * planned jobs just before and just after it. On a resource that allows parallel processing the
 * segment is passed through unchanged. Otherwise CalculateJobUsableSpace runs the previous-job
 * step and then the next-job step, and drops the segment if either returns false. Each step finds
 * the neighbouring planned job in the job result pool and asks it for its post or front time
 * against this job. Any part of that time beyond the neighbour's own booked span is checked
 * against the solution's IResourceLoading constraints, and then the segment's start is pulled
 * later or its end earlier. Segments are edited in place, so callers see the narrowed bounds on
 * the objects they passed in.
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
    [ConstraintPoint("前后计划适应转产变化", "", 100, 1, 3)]
    public class PlanTransferUsableSpace : IUsableSpace
    {
         #region 重载方法

        #region IProductPlanSolverConstraint methods

        public List<TimeSegment> CalculateJobUsableSpace(Solution solution, Job job, List<TimeSegment> lstSpaces)
        {
            var sim = solution.Sim;
            var retSpaces = new List<TimeSegment>();
            // Only the resource-loading constraints currently active in the solution are used to
            // check the extra changeover intervals.
            var constraintLoading = solution.CurrSpaceConstraints.OfType<IResourceLoading>().ToList();

            foreach (var tmpSpace in lstSpaces)
            {
                var resId = tmpSpace.ResourceID;
                //如果资源可以并行加工那么当前可用空间就还是默认的计算空间
                if (sim.DicAllFacility[resId].IsAllowParallelism)
                {
                    retSpaces.Add(tmpSpace);
                    continue;
                }
                // Both steps change tmpSpace in place, so a segment rejected by the next-job step
                // may already have had its start moved by this one.
                var res = this.UpdateTimeSegmentByPreJs(solution, job, tmpSpace, constraintLoading);
                if (!res)
                {
                    continue;
                }
                res = this.UpdateTimeSegmentByNextJs(solution, job, tmpSpace, constraintLoading);
                if (!res)
                {
                    continue;
                }
                retSpaces.Add(tmpSpace);
            }
            return retSpaces;
        }

        /// <summary>
        /// Returns false only when changeover time beyond the previous job's booked post span fails
        /// a loading check. Otherwise it moves the start past the previous job's production end
        /// plus the changeover time, and returns true when there is no previous job.
        /// </summary>
        protected virtual bool UpdateTimeSegmentByPreJs(Solution solution, Job job, TimeSegment tmpSpace, List<IResourceLoading> constraintLoading)
        {
            var jsPool = solution.JobResultPool;
            var sim = solution.Sim;
            var resId = tmpSpace.ResourceID;
            //获取资源当前正式的上一个工单
            var preJs = jsPool.GetPrevJs(tmpSpace.FromTime, resId, new List<string>());
            var preJob = preJs?.Job;
            CompareTask preCompare = null;
            var thisCompare = job.ToCompareTask(sim, tmpSpace.MouldBarID, tmpSpace.SubResBarIdList);
            var prePostDuration = 0.0;
            var preTransTime = 0.0;
            if (preJs != null)
            {
                // Time already booked after the previous job's production end; only changeover
                // longer than this needs new space on the resource.
                prePostDuration = preJs.ToEnd - preJs.ToProductEnd;
                preCompare = preJs.ToCompareTask();
                if (preJob.HasPostTime(sim, resId, preCompare, thisCompare))
                {
                    preTransTime = preJob.GetPostTime(sim, resId, preCompare, thisCompare);
                }
            }
            //转产时间计算逻辑
            //1.前一个工单后置时间大于产能时间：从工单产能结束得比及结束时间从空间除去（空间变小了），同时检查空间是否可用
            var preOk = true;
            // Example: booked post span 1h and changeover 3h give a 2h segment starting at
            // preJs.ToEnd, which every loading must accept.
            if (preTransTime > prePostDuration)
            {
                var timeRange = this.CreatePreJsPostTimeSegment(preJs, sim, preTransTime - prePostDuration);
                foreach (var loading in constraintLoading)
                {
                    // preOk is overwritten on each pass and the loop breaks on the first
                    // rejection, so any rejecting loading makes it false; with no loadings it
                    // stays true.
                    preOk = loading.IsUsableSpace(solution, job, timeRange);
                    if (!preOk)
                    {
                        break;
                    }
                }
            }
            if (!preOk)
            {
                return false;
            }
            // Example: ToProductEnd 10 and changeover 3 give a start no earlier than 13. The
            // numeric and date bounds are moved separately, and each only forward.
            if (preTransTime > 0)
            {
                var processEndTime = preJs.ToProductEnd + preTransTime;
                var processEndTimeDate = sim.CalPool.CalculateOffsetDateTime(resId, preJs.ToProductEndTime, preTransTime, true);
                if (tmpSpace.From < processEndTime) tmpSpace.From = processEndTime;
                if (tmpSpace.FromTime < processEndTimeDate) tmpSpace.FromTime = processEndTimeDate;
            }
            return preOk;
        }

        /// <summary>
        /// Mirror of the previous-job step for the job after the segment's end, using that job's
        /// front time. Returns false if the part beyond its booked front span fails a loading
        /// check, otherwise pulls the segment's end earlier.
        /// </summary>
        protected virtual bool UpdateTimeSegmentByNextJs(Solution solution, Job job, TimeSegment tmpSpace, List<IResourceLoading> constraintLoading)
        {
            var jsPool = solution.JobResultPool;
            var sim = solution.Sim;
            var resId = tmpSpace.ResourceID;
            // The next planned job is looked up from the segment's end, with an empty exclusion
            // list.
            JobSolution nextJs = jsPool.GetNextJs(tmpSpace.ToTime, resId, new List<string>());
            var nextJob = nextJs?.Job;
            var thisCompare = job.ToCompareTask(sim, tmpSpace.MouldBarID, tmpSpace.SubResBarIdList);
            CompareTask preCompare = null;
            var currStart = 0.0;
            var nextFrontTransTime = 0.0;
            if (nextJs != null)
            {
                // Time already booked before the next job's production start; the name
                // notwithstanding, it is a duration, not a start.
                currStart = nextJs.ToProductStart - nextJs.ToStart;
                preCompare = nextJs.ToCompareTask();
                //后一个工单的前置转产时间
                if (nextJob.HasFrontTime(sim, resId, preCompare, thisCompare))
                {
                    nextFrontTransTime = nextJob.GetFrontTime(sim, resId, preCompare, thisCompare);
                }
            }

            bool nextOk = true;
            // Example: booked front span 0.5h and front time 2h give a 1.5h segment ending at
            // nextJs.ToStart, which every loading must accept.
            if (nextFrontTransTime > currStart)
            {
                var timeRange = this.CreateNextTimeSegment(nextJs, sim, nextFrontTransTime - currStart);
                foreach (var loading in constraintLoading)
                {
                    nextOk = loading.IsUsableSpace(solution, job, timeRange);
                    if (!nextOk)
                    {
                        break;
                    }
                }
            }
            if (!nextOk)
            {
                return false;
            }
            if (nextFrontTransTime > 0)
            {
                // Example: ToProductStart 20 and front time 2 give an end no later than 18; the
                // date bound is offset backwards through the calendar on the same resource.
                var lastTime = nextJs.ToProductStart - nextFrontTransTime;
                var lastTimeDate = sim.CalPool.CalculateOffsetDateTime(resId, nextJs.ToProductStartTime, -1 * nextFrontTransTime, true);
                if (tmpSpace.To > lastTime) tmpSpace.To = lastTime;
                if (tmpSpace.ToTime > lastTimeDate) tmpSpace.ToTime = lastTimeDate;
            }
            return nextOk;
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

        /// <summary>
        /// Builds the segment that starts at the previous job's end and lasts offset hours. It is
        /// tagged with that job's ID, resource and mould bar, and the sub-resource list is copied
        /// into a new list so the check does not share preJs's list.
        /// </summary>
        private TimeSegment CreatePreJsPostTimeSegment(JobSolution preJs, Simulation sim, double offset)
        {
            var newTimeSegment = new TimeSegment();
            newTimeSegment.From = preJs.ToEnd;
            newTimeSegment.FromTime = preJs.ToEndTime;
            newTimeSegment.To = preJs.ToEnd + offset;
            newTimeSegment.ToTime = sim.CalPool.CalculateOffsetDateTime(preJs.ToResID, preJs.ToEndTime, offset, true);
            newTimeSegment.JobId = preJs.ID;
            newTimeSegment.ResourceID = preJs.ToResID;
            newTimeSegment.MouldBarID = preJs.MouldBarID;
            newTimeSegment.SubResBarIdList = new List<double>();
            preJs.SubResBarIdList.ForEach(p => newTimeSegment.SubResBarIdList.Add(p));

            return newTimeSegment;
        }
        /// <summary>
        /// Builds the segment that ends at the next job's start and reaches offset hours before it,
        /// with the date start offset backwards through the calendar and the sub-resource list
        /// copied.
        /// </summary>
        private TimeSegment CreateNextTimeSegment(JobSolution nextJs, Simulation sim, double offset)
        {
            var newTimeSegment = new TimeSegment();
            newTimeSegment.To = nextJs.ToStart;
            newTimeSegment.ToTime = nextJs.ToStartTime;
            newTimeSegment.From = nextJs.ToStart - offset;
            newTimeSegment.FromTime = sim.CalPool.CalculateOffsetDateTime(nextJs.ToResID, nextJs.ToStartTime, -offset, true);
            newTimeSegment.JobId = nextJs.ID;
            newTimeSegment.ResourceID = nextJs.ToResID;
            newTimeSegment.MouldBarID = nextJs.MouldBarID;
            newTimeSegment.SubResBarIdList = new List<double>();
            nextJs.SubResBarIdList.ForEach(p => newTimeSegment.SubResBarIdList.Add(p));

            return newTimeSegment;
        }
        #endregion IProductPlanSolverConstraint methods
        #endregion 重载方法
    }
}
