/*
 * Grades how many days a job's semi-finished output waits, based on its scheduled start time. For
 * forward jobs the wait runs from the earliest end among their preposition tasks; for reverse jobs
 * it runs to the latest start among their postposition tasks. Jobs without such tasks measure
 * against their promised delivery instead. The day count is bucketed into a SemiStoreCost grade,
 * and the matching score setting gives a signed score weighted by the target coefficient.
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
    /// SemiStoreCostCaculater-半成品库存计算得分
    /// </summary>
    public class SemiStoreCostCaculater : TargetCaculater
    {
        /// <summary>
        /// SemiStoreCostCaculater-半成品库存计算得分
        /// </summary>
        /// <param name="solution">待算分的方案</param>
        /// <param name="jobSolution">正在计算得分的工单</param>
        /// <param name="target">优化目标项设置</param>
        public SemiStoreCostCaculater(Solution solution, JobSolution jobSolution, TargetProjectDetailInfo target)
             : base(solution, jobSolution, target)
        {
        }

        /// <summary>
        /// 半成品库存天数计算得分计算
        /// </summary>
        /// <returns>优化目标项得分</returns>
        public override decimal ScordCaculation(IEnumerable<JobSolution> lstJs)
        {
            double semiDays = 0;
            SemiStoreCost dfEnum = SemiStoreCost.Good;

            // For a forward job, the wait is measured backward to the work that feeds it.
            if (JobSolutionObj.Job.IsReverse == false)
            {
                var perRelationTasks = JobSolutionObj.Job.PrepositionRelationTasks;
                if (perRelationTasks == null || perRelationTasks.Any() == false)
                {
                    // A job with no preposition tasks and no next orders is measured against its
                    // delivery date. A job with next orders scores 0 outright.
                    if (JobSolutionObj.Job.NextProTechOrderIds.Any() == false)
                    {
                        semiDays = CaculateEarlistDaysByDeline();
                    }
                    else
                    {
                        //本工单存在后向关联工单，先不计算
                        return 0;
                    }
                }
                else
                {
                    // Despite the variable's name, this is the earliest EndTime across all
                    // preposition task lists.
                    DateTime maxTime = perRelationTasks.Values.SelectMany(x => x).Min(x => x.EndTime);
                    semiDays = (JobSolutionObj.ToStartTime - maxTime).TotalDays;
                }
            }
            else
            {
                // For a reverse job, the wait is measured forward to the work that consumes it.
                // The delivery date is used whenever no postposition tasks exist.
                var perRelationTasks = JobSolutionObj.Job.PostpositionRelationTasks;
                if (perRelationTasks == null || perRelationTasks.Any() == false)
                {
                    semiDays = CaculateEarlistDaysByDeline();
                }
                else
                {
                    // Despite the variable's name, this is the latest StartTime across all
                    // postposition task lists.
                    DateTime MinTime = perRelationTasks.Values.SelectMany(x => x).Max(x => x.StartTime);
                    semiDays = (MinTime - JobSolutionObj.ToStartTime).TotalDays;
                }
            }
            // A negative wait scores 0 and skips the settings. This includes the -1 from the
            // helper and the large negative value given by a missing delivery date.
            if (semiDays < 0)
            {
                return 0m;
            }
            // The buckets are up to 1 day for Good and up to 3 days for Fair; anything longer is
            // Bad. For example, 2.5 days is Fair and 4 days is Bad.
            if (semiDays <= 1)
            {
                dfEnum = SemiStoreCost.Good;
            }
            else if (semiDays <= 3)
            {
                dfEnum = SemiStoreCost.Fair;
            }
            else
            {
                dfEnum = SemiStoreCost.Bad;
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


        /// <summary>
        /// 通过计划出货日期计算提前天数
        /// </summary>
        /// <returns></returns>
        private double CaculateEarlistDaysByDeline()
        {
            // Days are counted only for jobs with no next orders. Otherwise the helper returns -1,
            // which the caller scores as 0.
            if (JobSolutionObj.Job.NextProTechOrderIds.Any() == false)
            {
                // A null PromiseDelivery becomes DateTime.MinValue, which makes the day count
                // hugely negative and the score 0.
                DateTime po = (JobSolutionObj.Job.PromiseDelivery == null) ? DateTime.MinValue : JobSolutionObj.Job.PromiseDelivery.Value;
                return (po - JobSolutionObj.ToStartTime).TotalDays;
            }
            return -1;
        }
    }
}
