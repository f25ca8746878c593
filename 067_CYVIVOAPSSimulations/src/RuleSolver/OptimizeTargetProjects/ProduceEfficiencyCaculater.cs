/*
 * Grades one job's production efficiency, its Duration rounded to four decimals times the WorkQty
 * of the facility found under its ToResID. The same value is computed for every job passed in and
 * compared with their average, minimum and maximum to pick a ProduceEfficiency grade. The matching
 * score setting then gives a signed score weighted by the target coefficient.
 */
using System;
using System.Collections.Generic;
using CYVIVO.APS.Simulations.Solver;
using System.Linq;
using CYVIVO.APS.Scheduling.TargetProjects.Models;
using CYVIVO.APS.Scheduling.TargetProjects.Enums;
using CYVIVO.APS.Common.Facilitys;

namespace CYVIVO.APS.Simulations.RuleSolver.OptimizeTargetProjects
{
    /// <summary>
    /// ProduceEfficiencyCaculater-生产效能计算得分
    /// </summary>
    public class ProduceEfficiencyCaculater : TargetCaculater
    {
        /// <summary>
        /// ProduceEfficiencyCaculater-生产效能计算得分
        /// </summary>
        /// <param name="solution">待算分的方案</param>
        /// <param name="jobSolution">正在计算得分的工单</param>
        /// <param name="target">优化目标项设置</param>
        public ProduceEfficiencyCaculater(Solution solution, JobSolution jobSolution, TargetProjectDetailInfo target)
             : base(solution, jobSolution, target)
        {
        }

        /// <summary>
        /// 生产效能计算得分计算
        /// </summary>
        /// <returns>优化目标项得分</returns>
        public override decimal ScordCaculation(IEnumerable<JobSolution> lstJs)
        {
            ProduceEfficiency dfEnum = ProduceEfficiency.Ugly;
            // Facilities are looked up by each job's ToResID. A resource that is not in the
            // dictionary makes the indexer throw KeyNotFoundException.
            Dictionary<double, Facility> dicVfs = SolutionObj.Sim.DicAllFacility;
            //该方案上的生产效能集合
            IEnumerable<double> durationRateLst = lstJs.Select(x => Math.Round(x.Duration, 4) * dicVfs[x.ToResID].WorkQty);
            //该方案上的生产效能的平均值
            double ave = durationRateLst.Average();
            //当前工单
            double durationRate = Math.Round(JobSolutionObj.Duration, 4) * dicVfs[JobSolutionObj.ToResID].WorkQty;

            // For example, Duration 1.23456 and WorkQty 2 give 1.2346 × 2 = 2.4692. The tests run
            // in order with exact equality, average first, so a job tying the average with the
            // minimum or maximum is Good.
            if (durationRate == ave)
            {
                dfEnum = ProduceEfficiency.Good;
            }
            else if (durationRate == durationRateLst.Min())
            {
                // The lowest value is graded Ugly and the highest Bad. Below-average values are
                // Fair and above-average values are Normal.
                dfEnum = ProduceEfficiency.Ugly;
            }
            else if (durationRate == durationRateLst.Max())
            {
                dfEnum = ProduceEfficiency.Bad;
            }
            else if (durationRate < ave)
            {
                dfEnum = ProduceEfficiency.Fair;
            }
            else
            {
                dfEnum = ProduceEfficiency.Normal;
            }

            // The score is Score, negated unless PlusMinus is Plus, times Coefficient. If no
            // setting matches, the base class supplies the score.
            ScoreParamDetailInfo sp = Target.ScoreDetailList.FirstOrDefault(x => x.ScoreEnumValue == (int)dfEnum);
            if (sp != null)//分值设置均划分到各个区间
            {
                return sp.Score * (decimal)(sp.PlusMinus == PlusMinus.Plus ? 1 : -1) * Target.Coefficient;
            }

            return base.ScordCaculation(lstJs);
        }
    }
}
