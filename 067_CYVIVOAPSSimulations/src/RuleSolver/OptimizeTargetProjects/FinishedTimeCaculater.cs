/*
 * Grades when one job ends, measured in days from the simulation's DateStart to its ToEndTime,
 * against the same measure for every job passed in. Comparing the job with the average, minimum
 * and maximum picks a FinishTime grade. The matching score setting then turns that grade into a
 * signed score times the target coefficient.
 */
using System;
using System.Collections.Generic;
using CYVIVO.APS.Simulations.Solver;
using System.Linq;
using CYVIVO.APS.Scheduling.TargetProjects.Models;
using CYVIVO.APS.Scheduling.TargetProjects.Enums;

namespace CYVIVO.APS.Simulations.RuleSolver.OptimizeTargetProjects
{
    /// <summary>
    /// FinishedTimeCaculater-工单完工时间
    /// </summary>
    public class FinishedTimeCaculater : TargetCaculater
    {
        /// <summary>
        /// FinishedTimeCaculater-订单完工时间
        /// </summary>
        /// <param name="solution">待算分的方案</param>
        /// <param name="jobSolution">正在计算得分的工单</param>
        /// <param name="target">优化目标项设置</param>
        public FinishedTimeCaculater(Solution solution, JobSolution jobSolution, TargetProjectDetailInfo target)
             : base(solution, jobSolution, target)
        {
        }

        /// <summary>
        /// 订单完工时间得分计算
        /// </summary>
        /// <returns>优化目标项得分</returns>
        public override decimal ScordCaculation(IEnumerable<JobSolution> lstJs)
        {
            FinishTime dfEnum = FinishTime.Ugly;
            DateTime dateStart = SolutionObj.Sim.DateStart;
            //当前工单距离计划开始时间天数
            double daysToStart = (JobSolutionObj.ToEndTime - dateStart).TotalDays;
            //该方案上的工单距离计划开始时间天数平均值
            double aveDaysToStart = lstJs.Average(x => (x.ToEndTime - dateStart).TotalDays);

            // The average test comes first, so a job equal to the average is Good even if it ties
            // with the minimum or maximum. With end days 2, 4 and 6, the job at 4 is Good, the job
            // at 2 is Ugly and the job at 6 is Bad. A value between the minimum and the average is
            // Fair, and one between the average and the maximum is Normal.
            if (daysToStart == aveDaysToStart)
            {
                dfEnum = FinishTime.Good;
            }
            else if (daysToStart == lstJs.Min(x => (x.ToEndTime - dateStart).TotalDays))
            {
                dfEnum = FinishTime.Ugly;
            }
            else if (daysToStart == lstJs.Max(x => (x.ToEndTime - dateStart).TotalDays))
            {
                dfEnum = FinishTime.Bad;
            }
            else if (daysToStart < aveDaysToStart)
            {
                dfEnum = FinishTime.Fair;
            }
            else
            {
                dfEnum = FinishTime.Normal;
            }

            // The result is Score times +1 for Plus or -1 otherwise, times Coefficient. If no
            // setting matches the grade, the base class supplies the score.
            ScoreParamDetailInfo sp = Target.ScoreDetailList.FirstOrDefault(x => x.ScoreEnumValue == (int)dfEnum);
            if (sp != null)//分值设置均划分到各个区间
            {
                return sp.Score * (decimal)(sp.PlusMinus == PlusMinus.Plus ? 1 : -1) * Target.Coefficient;
            }
            return base.ScordCaculation(lstJs);
        }
    }
}
