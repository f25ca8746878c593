/*
 * Trims the end of each candidate time segment for a job so that it does not run past what its
 * already placed successor jobs allow. The finish-start (FS) link is applied first, then the
 * start-start (SS) link. CalculateJobUsableSpace stores the solution in a field that the Sim,
 * DicJobSolution and DicRes properties read, so it must run before either limit method. Only
 * ToTime and To are moved, and the segments are changed in place. IsUsableSpace works on a deep
 * copy and reports whether nothing was cut.
 */
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.Schedulings.Attributes;
using CYVIVO.APS.Simulations;
using CYVIVO.APS.Simulations.Solver;
using CYVIVO.APS.Simulations.Solver.ConstraintResource;
using CYVIVO.APS.Simulations.Solver.Impls;
using CYVIVO.APS.Simulations.Solver.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations.Solver.Impls
{
    /// <summary>
    /// 后工序计划约束
    /// </summary>
    [ConstraintPointAttribute("后工序计划约束", "", 40, 1, 1)]
    public class NextProcessUsableSpace : IUsableSpace
    {
        /// <summary>
        /// Set on every call to CalculateJobUsableSpace; the three properties below read through
        /// it, so they throw a null reference until that first call.
        /// </summary>
        private Solution _Solution = null;
        private Simulation Sim {
            get {
                return _Solution.Sim;
            }
        }

        private Dictionary<string, JobSolution> DicJobSolution {
            get {
                return _Solution.JobResultPool.DicJobSolution;
            }
        }

        /// <summary>
        /// Facilities keyed by numeric resource id; both the candidate resource and each
        /// successor's target resource are looked up here, so an id missing from the map throws.
        /// </summary>
        private Dictionary<double, Facility> DicRes {
            get {
                return Sim.DicAllFacility;
            }
        }

        /// <summary>
        /// 获取符合约束资源可用时段（求交集）
        /// </summary>
        /// <param name="solution"></param>
        /// <param name="job"></param>
        /// <param name="lstSpaces"></param>
        /// <returns></returns>
        public List<TimeSegment> CalculateJobUsableSpace(Solution solution, Job job, List<TimeSegment> lstSpaces)
        {
            _Solution = solution;
            List<TimeSegment> lstResult = new List<TimeSegment>();
            foreach (TimeSegment ts in lstSpaces) {
                //ES
                TimeSegment ts2 = GetESNextLimitRegion(job, ts.ResourceID, ts);
                //SS
                ts2 = GetSSNextLimitRegion(job, ts.ResourceID, ts2);

                // A segment that the two limits shrank to zero or negative length is dropped, so
                // the result has at most one segment per input segment and may have fewer.
                if (ts2 != null && ts2.ToTime > ts2.FromTime)
                    lstResult.Add(ts2);
            }
            return lstResult;
        }

        /// <summary>
        /// 获取后工序ES可用范围
        /// </summary>
        /// <param name="job"></param>
        /// <param name="resId"></param>
        /// <param name="ts"></param>
        /// <returns></returns>
        protected virtual TimeSegment GetESNextLimitRegion(Job job, double resId, TimeSegment ts)
        {
            // Starts from the segment's own end; each FS successor can only pull this bound
            // earlier, never later.
            DateTime endTime = ts.ToTime;
            //结束-开始
            if (job.PostpositionRelationTasks.ContainsKey(ProductRelation.FS))
            {
                List<Job> lstPostposition = job.PostpositionRelationTasks[ProductRelation.FS];
                // Only successors that already have a placement in the job result pool count;
                // unplaced successors impose no limit.
                List<JobSolution> lstNextStatus = lstPostposition.Where(p => DicJobSolution.ContainsKey(p.ID)).Select(p => DicJobSolution[p.ID]).ToList();
                if (lstNextStatus.Count > 0)
                {
                    foreach (JobSolution nextJobStatus in lstNextStatus)
                    {
                        // The bound depends on the successor detail only through transport time,
                        // so in the parallel branches every detail yields the same value.
                        foreach (JobDetail jd in nextJobStatus.Job.ActiveDetails)
                        {
                            DateTime postpositionTime;
                            //上/下道工序的资源均可以并行生产
                            if (DicRes[resId].IsAllowParallelism && DicRes[nextJobStatus.ToResID].IsAllowParallelism)
                            {
                                // Both resources run in parallel: this job may end as late as the
                                // successor starts.
                                postpositionTime = nextJobStatus.ToProductStartTime;
                            }
                            else if (DicRes[resId].IsAllowParallelism || DicRes[nextJobStatus.ToResID].IsAllowParallelism)
                            { //上/下道工序的资源有一个可以并行生产
                              //需要避免后工序上线时间=当前工序最后结束时间
                                var tt = nextJobStatus.ToProductStartTime.Date.AddDays(-1);
                                // The bound is the work-day end hour, on this job's calendar, of
                                // the day before the successor's start date. For example, with an
                                // end hour of 17.5, a successor starting at any time on a day caps
                                // this job at 17:30 the previous day.
                                postpositionTime = tt.AddHours(Sim.CalPool.GetDayWorkEndHour(resId, tt));
                            }
                            else
                            {
                                //运输时间
                                double timeTransport = job.GetTransportTime(jd.ProcessTechOrderID);
                                // Neither side runs in parallel: the bound is the successor start,
                                // moved back by the transport time along this job's resource
                                // calendar when that time is non-zero.
                                if (timeTransport == 0)
                                    postpositionTime = nextJobStatus.ToProductStartTime;
                                else
                                    postpositionTime = Sim.CalPool.CalculateOffsetDateTime(resId, nextJobStatus.ToProductStartTime, -1 * timeTransport);
                            }
                            if (postpositionTime < endTime)
                            {
                                endTime = postpositionTime;
                            }
                        }
                    }
                }
                // The segment is cut only when the bound lies before its current end. To is
                // shifted by the work hours the calendar counts between the old and new end, which
                // must be read before ToTime is overwritten.
                if (ts.ToTime.CompareTo(endTime) > 0)
                {
                    ts.To += Sim.CalPool.CalculateWorkHours(resId, ts.ToTime, endTime, false);
                    ts.ToTime = endTime;
                }
                return ts;
            }
            else
            {
                return ts;
            }
        }

        /// <summary>
        /// 获取后工序SS可用范围
        /// </summary>
        /// <param name="job"></param>
        /// <param name="resId"></param>
        /// <param name="ts"></param>
        /// <returns></returns>
        protected virtual TimeSegment GetSSNextLimitRegion(Job job, double resId, TimeSegment ts) {
            DateTime endTime = ts.ToTime;
            //开始-开始
            if (job.PostpositionRelationTasks.ContainsKey(ProductRelation.SS))
            {
                List<Job> lstPostposition = job.PostpositionRelationTasks[ProductRelation.SS];
                // Same filtering as in the FS step: only successors with a placement limit the
                // segment.
                List<JobSolution> lstNextStatus = lstPostposition.Where(p => DicJobSolution.ContainsKey(p.ID)).Select(p => DicJobSolution[p.ID]).ToList();
                if (lstNextStatus.Count == 0)
                {
                    return ts;
                }

                // The earliest successor end, capped at this segment's end, closes the window over
                // which this job's load is measured.
                DateTime minEndTime = lstNextStatus.Min(a => a.ToProductEndTime);
                if (minEndTime > ts.ToTime)
                {
                    minEndTime = ts.ToTime;
                }
                //当前工序加工量
                //此时已经获得分配实际结束及批次，不需要考虑批次情况
                double currentLimitQ = job.GetResourceLimitConsumption(Sim, resId, ts.FromTime, minEndTime, false);
                // currentLimitQ is the job's consumption on this resource from the segment start
                // to that capped end; the batch-based cap below scales it.
                foreach (JobSolution nextJobStatus in lstNextStatus)
                {
                    foreach (JobDetail jd in nextJobStatus.Job.ActiveDetails)
                    {
                        //下道工序对应的本工序
                        JobDetail currentJobDetail = job.ActiveDetails.FirstOrDefault(p => p.NextProceTechOrderID.HasValue && p.NextProceTechOrderID.Value == jd.ProcessTechOrderID);
                        // The detail of this job whose next operation is the successor detail
                        // pairs the two; a successor detail with no such predecessor detail adds
                        // no limit.
                        if (currentJobDetail == null)
                        {
                            continue;
                        }
                        //后工序-开始-资源日历约束-后工序设备
                        DateTime postpositionTime = nextJobStatus.ToProductEndTime;

                        // Both parallel cases, on both sides or on one, use the same bound as the
                        // one-sided FS case. That bound is the work-day end hour of the day before
                        // the successor's start date, and it replaces the successor end taken
                        // above.
                        if (DicRes[resId].IsAllowParallelism && DicRes[nextJobStatus.ToResID].IsAllowParallelism)
                        { 
                            //需要避免后工序开始时间=当前工序最后结束时间
                            var tt = nextJobStatus.ToProductStartTime.Date.AddDays(-1);
                            postpositionTime = tt.AddHours(Sim.CalPool.GetDayWorkEndHour(resId, tt));
                        }
                        else if (DicRes[resId].IsAllowParallelism || DicRes[nextJobStatus.ToResID].IsAllowParallelism)
                        {
                            //需要避免后工序开始时间=当前工序最后结束时间
                            var tt = nextJobStatus.ToProductStartTime.Date.AddDays(-1);
                            postpositionTime = tt.AddHours(Sim.CalPool.GetDayWorkEndHour(resId, tt));
                        }
                        else
                        {

                            //加工时间
                            double nextStandardTime = currentLimitQ / currentJobDetail.PlanAmount * currentJobDetail.TransferBatch;
                            //运输时间
                            double timeTransport = job.GetTransportTime(jd.ProcessTechOrderID);
                            //工序加工量
                            double nextQ = nextStandardTime + timeTransport;
                            //按照最小批次紧后拍
                            DateTime tempEndTime = nextJobStatus.ToProductStartTime;
                            // Example: currentLimitQ 10, PlanAmount 100 and TransferBatch 20 give
                            // a per-batch time of 2. With transport 1, nextQ is 3 and nextMinus is
                            // 7, so the cap is the successor start moved by 7 along this job's
                            // calendar.
                            var nextMinus = currentLimitQ - nextQ;
                            // A zero difference keeps the successor start without a calendar call.
                            if (nextMinus != 0) {
                                tempEndTime = Sim.CalPool.CalculateOffsetDateTime(resId, tempEndTime, nextMinus);
                            }

                            // This batch-based cap can only lower endTime; postpositionTime is
                            // capped separately below.
                            if (endTime > tempEndTime)
                                endTime = tempEndTime;

                            //工序非加工工时
                            double otherLimitQ = nextJobStatus.NoSettingDuration / jd.PlanAmount * currentJobDetail.EndTransferBatch;
                            // The successor's non-setting duration is scaled by its detail's
                            // PlanAmount and this job's EndTransferBatch. It is taken back from
                            // the successor end on the successor's calendar, and the transport
                            // time is then taken back on this job's calendar.
                            if (otherLimitQ != 0) postpositionTime = Sim.CalPool.CalculateOffsetDateTime(nextJobStatus.ToResID, postpositionTime, -1 * otherLimitQ);
                            if (timeTransport != 0) postpositionTime = Sim.CalPool.CalculateOffsetDateTime(resId, postpositionTime, -1 * timeTransport);

                        }

                        // The bound from each branch, for every paired successor detail, caps the
                        // end.
                        if (endTime > postpositionTime)
                            endTime = postpositionTime;
                    }
                }

                // Trimmed as in the FS step, on the segment that step may already have shortened.
                if (ts.ToTime.CompareTo(endTime) > 0)
                {

                    ts.To += Sim.CalPool.CalculateWorkHours(resId, ts.ToTime, endTime, false);
                    ts.ToTime = endTime;
                }
                return ts;
            }
            else
            {
                return ts;
            }
        }

        /// <summary>
        /// 获得可用时段
        /// </summary>
        /// <param name="solution"></param>
        /// <param name="job"></param>
        /// <param name="ts"></param>
        /// <returns></returns>
        public List<TimeSegment> GetUsableSpace(Solution solution, Job job, TimeSegment ts)
        {
            // Unlike IsUsableSpace, this passes the caller's segment itself, so any returned
            // segment is that same object, with ToTime and To possibly moved.
            return CalculateJobUsableSpace(solution, job, new List<TimeSegment>() { ts });
        }

        /// <summary>
        /// 是否可用时段
        /// </summary>
        /// <param name="solution"></param>
        /// <param name="job"></param>
        /// <param name="ts"></param>
        /// <returns></returns>
        public bool IsUsableSpace(Solution solution, Job job, TimeSegment ts)
        {
            // Works on a copy so the check leaves the caller's segment as it was.
            TimeSegment new_ts = ts.DeepCopy();

            var results = CalculateJobUsableSpace(solution, job, new List<TimeSegment>() { new_ts });
            // Usable only if exactly one segment comes back with the same start and end, meaning
            // neither successor limit cut anything.
            if (results.Count == 0 || results.Count > 1)
                return false;
            else
            {
                var result = results[0];
                if (result.FromTime != ts.FromTime || result.ToTime != ts.ToTime)
                    return false;
                else
                    return true;
            }
        }


    }

}
