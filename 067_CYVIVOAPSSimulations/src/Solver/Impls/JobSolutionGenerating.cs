/*
 * Turns each candidate time segment into a JobSolution on that segment's resource, then keeps only
 * those whose scheduled span fits inside the segment. Resources that do not allow parallelism go
 * through SetJobSolutionInfo, which adds setup and teardown based on neighbouring solutions
 * already in the pool and checks the result against the calendar. Parallel resources go through
 * SetJobSolutionInfoByParallelism, which sizes the span in whole working days. Both helpers
 * rewrite the segment's times in place before copying them into the solution.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.Schedulings.Attributes;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Simulations.Solver.ConstraintResource;
using CYVIVO.APS.Simulations.Solver.Interfaces;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.Simulations.Solver.Impls
{
    /// <summary>
    /// 生成选中空间的时间范围
    /// </summary>
    public class JobSolutionGenerating : IScheduleGenerating
    {
        /// <summary>
        /// Tolerance in hours shared with the constraint classes, so tiny floating-point shortfalls
        /// do not reject a fit.
        /// </summary>
        private double AccuracyValue
        {
            get
            {
                return RuleParameter.AccuracyValue;
            }
        }
        /// <summary>
        /// 生成排程可排产的时间范围，所有的组合约束都进行了处理
        /// </summary>
        /// <param name="solution"></param>
        /// <param name="job"></param>
        /// <param name="timeSegments"></param>
        /// <returns></returns>
        public List<JobSolution> GenerateJobSolutions(Solution solution, Job job, List<TimeSegment> timeSegments)
        {
            Simulation sim = solution.Sim;
            List<JobSolution> jobSolutions = new List<JobSolution>();

            foreach (TimeSegment ts in timeSegments)
            {
                double workConsumption = 0;
                // Base consumption is evaluated at the segment end for reverse scheduling and at
                // the segment start for forward scheduling, matching where the job is anchored.
                if (job.IsReverse)
                {
                    workConsumption = job.GetResourceConsumption(sim, ts.ResourceID, ts.ToTime);
                }
                else
                {
                    workConsumption = job.GetResourceConsumption(sim, ts.ResourceID, ts.FromTime);
                }
                double resId = ts.ResourceID;

                // Resources missing from the job's priority map get int.MaxValue as their
                // priority.
                JobSolution js = new JobSolution
                {
                    Job = job,
                    ToResID = resId,
                    MouldBarID = ts.MouldBarID,
                    SubResStrategyId = job.GetSubResStrategyId(resId),
                    Priority = job.DicPrioritys.ContainsKey(resId) ? job.DicPrioritys[resId] : int.MaxValue
                };

                js.AddRangeSubResBar(ts.SubResBarIdList);

                // DicAllFacility is indexed directly, so the segment's resource must be present or
                // a KeyNotFoundException is thrown.
                if (!sim.DicAllFacility[resId].IsAllowParallelism)
                {
                    if (!SetJobSolutionInfo(solution, js, ts, workConsumption))
                        continue;
                }
                else
                {
                    if (!SetJobSolutionInfoByParallelism(solution, js, ts))
                        continue;
                }

                // Final fit test: the segment duration must cover ToEnd minus ToStart within
                // AccuracyValue. Segments rejected by a helper never reach it because of continue.
                if (ts.Duration - (js.ToEnd - js.ToStart) >= -AccuracyValue)
                {
                    jobSolutions.Add(js);
                }


            }

            return jobSolutions;

        }

        /// <summary>
        /// Builds the window for a non-parallel resource. The duration argument starts as the base
        /// consumption and grows by setup (front) and teardown (post) times. Returns false when the
        /// segment is too short, or when the product window falls more than two seconds outside the
        /// segment.
        /// </summary>
        protected bool SetJobSolutionInfo(Solution solution, JobSolution js, TimeSegment space, double duration)
        {

            Simulation sim = solution.Sim;
            JobSolutionPool jsPool = solution.JobResultPool;

            Job job = js.Job;
            double toResId = space.ResourceID;


            double frontTime = 0;
            double postTime = 0;
            DateTime infimal = space.FromTime;
            if (job.IsReverse)
                infimal = space.ToTime.AddHours(-1 * duration);
            var prevJs = jsPool.GetPrevJs(infimal, toResId, new List<string>());
            var nextJs = jsPool.GetNextJs(infimal, toResId, new List<string>());
            CompareTask prevTask = null;
            CompareTask curTask = job.ToCompareTask(sim, js.MouldBarID, js.SubResBarIdList);
            CompareTask nextTask = null;
            if (prevJs != null)
                prevTask = prevJs.ToCompareTask();
            if (nextJs != null)
                nextTask = nextJs.ToCompareTask();

            // Setup depends on the previous solution and teardown on the next. Either neighbour
            // may be missing, in which case its compare task is passed as null.
            bool hasFrontTime = job.HasFrontTime(sim, toResId, curTask, prevTask);

            bool hasPostTime = job.HasPostTime(sim, toResId, curTask, nextTask);

            if (hasFrontTime)
            {
                frontTime = job.GetFrontTime(sim, toResId, curTask, prevTask);
                duration += frontTime;
            }

            if (hasPostTime)
            {
                postTime = job.GetPostTime(sim, toResId, curTask, nextTask);
                duration += postTime;
            }


            // Example: a consumption of 5 h plus 1 h setup and 0.5 h teardown gives 6.5 h, so a 6
            // h segment is rejected here.
            if (space.Duration - duration < -AccuracyValue)
                return false;

            //这里只能向前计算要不然会造成 结束日期为某个范围的开始日期的情况，
            space.FromTime = sim.CalPool.CalculateActualStartTime(space.ResourceID, space.FromTime);
            space.ToTime = sim.CalPool.CalculateActualEndTime(space.ResourceID, space.ToTime);

            // Forward: the numeric start is space.From and the end is start plus duration, while
            // the clock end comes from the calendar offset. For example, From 100 with 6.5 h gives
            // ToEnd 106.5.
            if (!job.IsReverse)
            {
                //开始的拔模时间
                js.ToStart = space.From;
                js.ToStartTime = space.FromTime;


                //开始的实际结束时间
                js.ToEnd = js.ToStart + duration;
                var toEndTime = sim.CalPool.CalculateOffsetDateTime(toResId, js.ToStartTime, duration, false);
                // Rebuilding the DateTime from its parts drops fractions of a second.
                js.ToEndTime = new DateTime(toEndTime.Year, toEndTime.Month, toEndTime.Day, toEndTime.Hour, toEndTime.Minute, toEndTime.Second);
            }
            else
            {
                //开始的实际结束时间
                js.ToEnd = space.To;
                js.ToEndTime = space.ToTime;


                //拔模时间
                js.ToStart = space.To - duration;
                var toStartTime = sim.CalPool.CalculateOffsetDateTime(toResId, js.ToEndTime, -duration, true);
                js.ToStartTime = new DateTime(toStartTime.Year, toStartTime.Month, toStartTime.Day, toStartTime.Hour, toStartTime.Minute, toStartTime.Second);

            }

            //开产时间先赋值为 拔模时间
            js.ToProductStart = js.ToStart;
            js.ToProductStartTime = js.ToStartTime;
            // Production begins after setup. With ToStart 100 and 1 h of setup, ToProductStart is
            // 101; without setup it equals ToStart.
            if (hasFrontTime && frontTime > 0)
            {
                js.ToProductStart = js.ToStart + frontTime;
                var ToBlankingStart = sim.CalPool.CalculateOffsetDateTime(toResId, js.ToStartTime, frontTime, true);
                js.ToProductStartTime = new DateTime(ToBlankingStart.Year, ToBlankingStart.Month, ToBlankingStart.Day, ToBlankingStart.Hour, ToBlankingStart.Minute, ToBlankingStart.Second);
            }
            //结束时间先赋值为 实际结束时间
            js.ToProductEnd = js.ToEnd;
            js.ToProductEndTime = js.ToEndTime;
            if (hasPostTime && postTime > 0)
            {
                js.ToProductEnd = js.ToEnd - postTime;
                // The product end time is measured forward from the product start time by
                // NoSettingDuration, not backward from ToEndTime.
                var ToBlankingEndTime = sim.CalPool.CalculateOffsetDateTime(toResId, js.ToProductStartTime, js.NoSettingDuration, false);
                js.ToProductEndTime = new DateTime(ToBlankingEndTime.Year, ToBlankingEndTime.Month, ToBlankingEndTime.Day, ToBlankingEndTime.Hour, ToBlankingEndTime.Minute, ToBlankingEndTime.Second);
            }

            //多加一个判断,这样处理就不用发送改道事件了  避免放在设备可用时间之外
            if ((space.FromTime - js.ToProductStartTime).TotalSeconds > 2 || (js.ToProductEndTime - space.ToTime).TotalSeconds > 2)
            {
                // Reached when the product window starts more than two seconds before the
                // segment's snapped start, or ends more than two seconds after its snapped end.
                return false;
            }

            js.SetSubResourceBar(sim);
            

            // Scores relative to neighbouring solutions are set only after the window has passed
            // every check.
            jsPool.SetFrontSchedulingScore(js);
            jsPool.SetPostSchedulingScore(js);

            return true;
        }

        /// <summary>
        /// Parallel resources get a span of whole working days with no setup, teardown or neighbour
        /// lookup. All four window pairs on the solution equal the segment's rewritten span.
        /// </summary>
        protected bool SetJobSolutionInfoByParallelism(Solution solution, JobSolution js, TimeSegment space)
        {
            Job job = js.Job;
            Simulation sim = solution.Sim;
            double facId = space.ResourceID;
            int workDays = Convert.ToInt32(Math.Ceiling(job.WorkingDays)); //正向排产依赖的工作日视为1

            // Example: WorkingDays of 2.3 rounds up to 3; zero or negative values become 1.
            if (workDays <= 0)
                workDays = 1;

            if (!job.IsReverse) //顺排
            {
                space.FromTime = sim.CalPool.CalculateActualStartTime(facId, space.FromTime);

                //所有储位按最大固定日产量排产，不考虑个计算出来的日产量，也不用更新物料产量，避免储位间不同的效率计算，出现不同的开始结束日期。
                space.ToTime = sim.CalPool.CaculateOffsetDate(facId, space.FromTime, workDays); //根据工作日，往后几天
                // The end is the date workDays days after the snapped start, plus the hour
                // GetDayWorkEndHour returns for that date.
                space.ToTime = space.ToTime.AddHours(sim.CalPool.GetDayWorkEndHour(facId, space.ToTime)); //顺排计算结束时间
                space.InitByTime(sim, facId);
            }
            else
            {
                // Reverse goes back workDays + 1 days from the segment end, and fails when that
                // lands before solution.CanStrat.
                space.FromTime = sim.CalPool.CaculateOffsetDate(facId, space.ToTime, -1 * (workDays + 1));

                if (space.FromTime < solution.CanStrat)
                    return false;

                space.FromTime = space.FromTime.AddHours(sim.CalPool.GetDayWorkStartHour(facId, space.FromTime)); //倒排计算开始时间
                space.InitByTime(sim, facId);
            }


            js.ToStart = space.From;
            js.ToStartTime = space.FromTime;

            js.ToEnd = space.To;
            js.ToEndTime = space.ToTime;

            js.ToProductStart = space.From;
            js.ToProductStartTime = space.FromTime;

            js.ToProductEnd = space.To;
            js.ToProductEndTime = space.ToTime;



            return true;
        }

    }
}
