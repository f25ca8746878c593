/*
 * Moves the start of each candidate segment later so the job does not begin before its predecessor
 * jobs allow, first for predecessors linked under ProductRelation.ES and then for those under
 * ProductRelation.SS. Only predecessors that have a planned JobSolution and are not PlanFinished
 * count. When a start moves, the numeric From is advanced by the calendar working hours between
 * the old and new FromTime, so both bounds stay in step. A segment that cannot be used at all is
 * collapsed to zero length and then dropped by CalculateJobUsableSpace. GetUsableSpace and
 * IsUsableSpace reuse the same path, and IsUsableSpace tests a deep copy.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.Calendars;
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
    [ConstraintPoint("前工序计划约束", "", 30, 1, 2)]
    public class PreProcessUsableSpace : IUsableSpace
    {
        /// <summary>
        /// Set by each CalculateJobUsableSpace call and read through the properties below, so those
        /// properties only work after that call has run.
        /// </summary>
        private Solution _Solution;
        #region 属性变量

        /// <summary>
        /// 仿真
        /// </summary>
        private Simulation Sim
        {
            get { return _Solution.Sim; }
        }

        /// <summary>
        /// 调度结果
        /// </summary>
        private Dictionary<string, JobSolution> DicJobSolution
        {
            get { return _Solution.JobResultPool.DicJobSolution; }
        }

        /// <summary>
        /// 资源列表
        /// </summary>
        private Dictionary<double, Facility> DicRes
        {
            get { return Sim.DicAllFacility; }
        }
        #endregion 属性变量

        #region 重载方法

        #region IUsableSpace

        public List<TimeSegment> CalculateJobUsableSpace(Solution solution, Job job, List<TimeSegment> lstSpaces)
        {
            _Solution = solution;
            var chkResSpaces = new List<TimeSegment>();
            //先对所有空间考虑ES和SS的约束
            foreach (var tmpSpace in lstSpaces)
            {
                var curInfo = tmpSpace;
                // The ES limit runs first; the SS step sees the ES-adjusted start and returns
                // early when ES has collapsed the segment.
                curInfo = this.GetESPreLimitRegion(job, tmpSpace.ResourceID, curInfo);
                curInfo = this.GetSSPreLimitRegion(job, tmpSpace.ResourceID, curInfo);
                // Segments with no remaining duration (ToTime not after FromTime) are left out of
                // the result.
                if (curInfo == null || curInfo.ToTime <= curInfo.FromTime)
                {
                    continue;
                }
                chkResSpaces.Add(curInfo);
            }
            return chkResSpaces;
        }

        /// <summary>
        /// Returns the segment with its start moved to the latest ready time of its ES
        /// predecessors. If the segment ends before all of them finish production, it is collapsed
        /// to zero length instead.
        /// </summary>
        protected virtual TimeSegment GetESPreLimitRegion(Job job, double resId, TimeSegment ts)
        {
            DateTime fromTime = ts.FromTime;

            if (!job.PrepositionRelationTasks.ContainsKey(ProductRelation.ES))
            {
                return ts;
            }

            List<Job> lstPreJob = job.PrepositionRelationTasks[ProductRelation.ES];
            // Predecessors without a planned result, or already finished, impose no limit.
            List<JobSolution> lstPreJs = lstPreJob.Where(p => this.DicJobSolution.ContainsKey(p.ID) && !(p.Status == TaskPlanStatus.PlanFinished)).Select(p => DicJobSolution[p.ID]).ToList();
            if (lstPreJs.Count <= 0)
            {
                //前序在指定资源上没有工单则直接返回之前的空间
                if (ts.FromTime < fromTime)
                {
                    ts.From += Sim.CalPool.CalculateWorkHours(resId, ts.FromTime, fromTime, false);
                    ts.FromTime = fromTime;
                }
                return ts;
            }

            // Latest production end among the counted predecessors.
            var preMaxProductTime = lstPreJs.Max(a => a.ToProductEndTime);

            // A segment ending before that time cannot hold the job, so its start is set to its
            // end.
            if (ts.ToTime < preMaxProductTime)
            {
                ts.From = ts.To;
                ts.FromTime = ts.ToTime;
                return ts;
            }

            //如果当前工序指定的资源可以并行，则可用空间修改为前道工序中最大的加工结束时间，否则加上传送时间；
            //前后只有一方可以并行时，顺延到下一个工作日的开工时间
            foreach (var currJobDetail in job.ActiveDetails)
            {
                // Ready time per predecessor: if both resources allow parallelism, its production
                // end. If exactly one does, the work-start hour on the next day for this resource;
                // a 15:30 end gives the following day, while an end at exactly midnight uses that
                // same day. If neither does, its production end plus the predecessor job's
                // transport time to this detail's process order, offset on the predecessor's
                // resource calendar.
                var currFromTime = DicRes[resId].IsAllowParallelism
                    ? lstPreJs.Max(preJs =>
                    {
                        if (DicRes[preJs.ToResID].IsAllowParallelism)
                        {
                            return preJs.ToProductEndTime;
                        }
                        var startDate = preJs.ToProductEndTime.Date;
                        if (preJs.ToProductEndTime > startDate)
                        {
                            startDate = startDate.AddDays(1);
                        }
                        return startDate.AddHours(Sim.CalPool.GetDayWorkStartHour(resId, startDate));
                    }
                        )
                    : lstPreJs.Max(preJs =>
                    {
                        if (DicRes[preJs.ToResID].IsAllowParallelism)
                        {
                            var startDate = preJs.ToProductEndTime.Date;
                            if (preJs.ToProductEndTime > startDate)
                            {
                                startDate = startDate.AddDays(1);
                            }
                            return startDate.AddHours(Sim.CalPool.GetDayWorkStartHour(resId, startDate));
                        }
                        var transTime = preJs.Job.GetTransportTime(currJobDetail.ProcessTechOrderID);
                        return transTime == 0 ? preJs.ToProductEndTime : Sim.CalPool.CalculateOffsetDateTime(preJs.ToResID, preJs.ToProductEndTime, transTime, true);
                    }
                        );

                // The latest ready time over all active details and predecessors wins.
                if (currFromTime > fromTime) fromTime = currFromTime;
            }
            if (ts.FromTime < fromTime)
            {
                ts.From += Sim.CalPool.CalculateWorkHours(resId, ts.FromTime, fromTime, false);
                ts.FromTime = fromTime;
            }

            return ts;
        }

        /// <summary>
        /// Returns the segment with its start moved no earlier than the SS predecessors allow,
        /// based on when they start production and how soon their transfer batches reach this job.
        /// A segment ending at or before their latest production start is collapsed to zero length.
        /// </summary>
        protected virtual TimeSegment GetSSPreLimitRegion(Job job, double resId, TimeSegment ts)
        {
            DateTime fromTime = ts.FromTime;

            if (!job.PrepositionRelationTasks.ContainsKey(ProductRelation.SS) || ts.From >= ts.To)
            {
                return ts;
            }

            List<Job> lstPreJob = job.PrepositionRelationTasks[ProductRelation.SS];
            List<JobSolution> lstPreJs = lstPreJob.Where(p => this.DicJobSolution.ContainsKey(p.ID) && !(p.Status == TaskPlanStatus.PlanFinished)).Select(p => DicJobSolution[p.ID]).ToList();
            if (lstPreJs.Count == 0)
            {
                return ts;
            }

            //最小开始时间改为前续SS工单的开始时间，当前次序的约束本质是以SS时间为基础，在根据前续产能量生成当前可用的空间，所以要保证开始时间在ES时间之后
            var preStartTime = lstPreJs.Max(a => a.ToProductStartTime);
            if (ts.FromTime > preStartTime)
                preStartTime = ts.FromTime;

            // Resource-limit consumption of this job between that window start and the segment
            // end, used below to size the end-batch wait.
            var resLimitUseQty = job.GetResourceLimitConsumption(Sim, resId, preStartTime, ts.ToTime);
            if (lstPreJs.Count>0)
            {
                var preMaxProductTime = lstPreJs.Max(a => a.ToProductStartTime);

                if (ts.ToTime <= preMaxProductTime)
                {
                    ts.From = ts.To;
                    ts.FromTime = ts.ToTime;
                    return ts;
                }
            }

            //如果当前工序指定的资源可以并行，则可用空间修改为前道工序中最大的加工结束时间，否则加上后置转产时间
            foreach (var preJs in lstPreJs)
            {
                //计算最大转产时间
                foreach (var preJobDetail in preJs.Job.ActiveDetails)
                {
                    // Predecessor details without a following process order are skipped.
                    if (preJobDetail.NextProceTechOrderID == null) continue;
                    var currStartTime = preJs.ToProductEndTime;
                    // If both resources allow parallelism, the predecessor's production end is
                    // kept. If only one does, the work-start hour on the day after that end is
                    // used; unlike the ES step, a day is always added here.
                    if (DicRes[resId].IsAllowParallelism && DicRes[preJs.ToResID].IsAllowParallelism)
                    { }
                    else if (DicRes[resId].IsAllowParallelism || DicRes[preJs.ToResID].IsAllowParallelism)
                        currStartTime = preJs.ToProductEndTime.Date.AddDays(1).AddHours(Sim.CalPool.GetDayWorkStartHour(resId, preJs.ToProductEndTime.Date.AddDays(1)));
                    else
                    {
                        // The detail of this job whose process order follows the predecessor
                        // detail; if there is none, the pair is skipped.
                        var minJobDetail = job.ActiveDetails.FirstOrDefault(p => p.ProcessTechOrderID == preJobDetail.NextProceTechOrderID.Value);
                        if (minJobDetail == null) continue;
                        var transportTime = preJs.Job.GetTransportTime(minJobDetail.ProcessTechOrderID);

                        // Time for the first transfer batch. Example: NoSettingDuration 10h,
                        // PlanAmount 100 and TransferBatch 20 give 2h; with 0.5h transport the
                        // batch arrives 2.5h after the predecessor's production start on its
                        // calendar.
                        double noSettingDuration = preJs.NoSettingDuration / preJobDetail.PlanAmount * preJobDetail.TransferBatch;
                        var currIntervalHours = noSettingDuration + transportTime;

                        var batchStartTime = preJs.ToProductStartTime;
                        if (currIntervalHours != 0)
                        {
                            batchStartTime = Sim.CalPool.CalculateOffsetDateTime(preJs.ToResID, batchStartTime, currIntervalHours, false);
                        }

                        //以最大开始时间改为所有工序对应前道转产的前置约束时间之和
                        if (fromTime < batchStartTime)
                            fromTime = batchStartTime;

                        if (transportTime != 0)
                            currStartTime = Sim.CalPool.CalculateOffsetDateTime(preJs.ToResID, currStartTime, transportTime, false);

                        // Example: consumption 8, PlanAmount 100 and EndTransferBatch 50 give
                        // 8/100*50 - 8 = -4. When the current resource is not working at
                        // currStartTime, consumption divided by the job's PlanAmount is added
                        // before the offset on this resource's calendar.
                        var endBatchHours = resLimitUseQty / minJobDetail.PlanAmount * preJobDetail.EndTransferBatch - resLimitUseQty;
                        if (endBatchHours != 0)
                        {
                            double restHours = 0;
                            if (!Sim.CalPool.HasWorking(resId, currStartTime))
                                restHours = resLimitUseQty / job.PlanAmount;
                            endBatchHours += restHours;
                            currStartTime = Sim.CalPool.CalculateOffsetDateTime(resId, currStartTime, endBatchHours, true);
                        }
                    }

                    // fromTime keeps the latest of all batch start and end-batch times across
                    // predecessors and details.
                    if (fromTime < currStartTime)
                        fromTime = currStartTime;
                }
            }
            
            if (ts.FromTime < fromTime)
            {
                ts.From += Sim.CalPool.CalculateWorkHours(resId, ts.FromTime, fromTime, false);
                ts.FromTime = fromTime;
            }

            return ts;
        }

        /// <summary>
        /// Same trimming applied to one segment; the segment is edited in place and may come back
        /// as an empty list.
        /// </summary>
        public List<TimeSegment> GetUsableSpace(Solution solution, Job job, TimeSegment ts)
        {
            return this.CalculateJobUsableSpace(solution, job, new List<TimeSegment>() { ts });
        }

        public bool IsUsableSpace(Solution solution, Job job, TimeSegment ts)
        {
            // The trial runs on a deep copy so the caller's segment is not moved.
            var copyTs = ts.DeepCopy();
            var newSpaces = this.CalculateJobUsableSpace(solution, job, new List<TimeSegment>() { copyTs });
            // Usable only when exactly one segment comes back and its FromTime and ToTime are
            // unchanged; the numeric From and To are not compared.
            if (newSpaces.Count == 0 || newSpaces.Count > 1)
            {
                return false;
            }
            if (newSpaces[0].FromTime != ts.FromTime || newSpaces[0].ToTime != ts.ToTime)
            {
                return false;
            }
            return true;
        }

        #endregion IUsableSpace

        #endregion 重载方法
    }
}
