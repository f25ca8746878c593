/*
 * Grades one job's device activation rate, its production span (ToProductEnd minus ToProductStart)
 * divided by its whole span (ToEnd minus ToStart), against the same rate for every job passed in.
 * The job's rate is compared with the average, minimum and maximum of those rates to pick a
 * DeviceActivation grade. The matching score setting then turns that grade into a signed score
 * weighted by the target coefficient.
 */
using System.Collections.Generic;
using CYVIVO.APS.Simulations.Solver;
using System.Linq;
using CYVIVO.APS.Scheduling.TargetProjects.Models;
using CYVIVO.APS.Scheduling.TargetProjects.Enums;

namespace CYVIVO.APS.Simulations.RuleSolver.OptimizeTargetProjects
{
    /// <summary>
    /// DeviceActivationCaculater-设备激活计算得分
    /// </summary>
    public class DeviceActivationCaculater : TargetCaculater
    {
        /// <summary>
        /// DeviceActivationCaculater-设备激活计算得分
        /// </summary>
        /// <param name="solution">待算分的方案</param>
        /// <param name="jobSolution">正在计算得分的工单</param>
        /// <param name="target">优化目标项设置</param>
        public DeviceActivationCaculater(Solution solution, JobSolution jobSolution, TargetProjectDetailInfo target)
             : base(solution, jobSolution, target)
        {
        }

        /// <summary>
        /// 优化目标得分计算
        /// </summary>
        /// <returns>优化目标项得分</returns>
        public override decimal ScordCaculation(IEnumerable<JobSolution> lstJs)
        {
            //当前工单设备激活率
            double durationRate = (JobSolutionObj.ToProductEnd - JobSolutionObj.ToProductStart) / (JobSolutionObj.ToEnd - JobSolutionObj.ToStart);
            //该方案上的所有工单设备激活率集合
            IEnumerable<double> durationRateLst = lstJs.Select(x => (x.ToProductEnd - x.ToProductStart) / (x.ToEnd - x.ToStart));
            //该方案上的所有工单设备激活率平均值
            double ave = durationRateLst.Average();
            // The tests run in a fixed order: equal to the average, then the minimum, then the
            // maximum, then below the average, otherwise above it. With rates 0.5, 0.7 and 0.9,
            // the job at 0.7 is Good, 0.5 is Bad and 0.9 is Ugly. If every rate is equal, each job
            // is Good. Comparisons are exact double equality.
            DeviceActivation dfEnum = DeviceActivation.Good;

            if (durationRate == ave)
            {
                dfEnum = DeviceActivation.Good;
            }
            else if (durationRate == durationRateLst.Min())
            {
                dfEnum = DeviceActivation.Bad;
            }
            else if (durationRate == durationRateLst.Max())
            {
                dfEnum = DeviceActivation.Ugly;
            }
            else if (durationRate < ave)
            {
                dfEnum = DeviceActivation.Fair;
            }
            else
            {
                dfEnum = DeviceActivation.Normal;
            }

            // The grade's integer value picks the first setting with that ScoreEnumValue. For
            // example, Score 10 with Minus and Coefficient 0.5 gives -5.
            ScoreParamDetailInfo sp = Target.ScoreDetailList.FirstOrDefault(x => x.ScoreEnumValue == (int)dfEnum);
            if (sp != null)//分值设置均划分到各个区间
            {
                return sp.Score * (decimal)(sp.PlusMinus == PlusMinus.Plus ? 1 : -1) * Target.Coefficient;
            }

            // When no setting exists for the grade, the score comes from the base class.
            return base.ScordCaculation(lstJs);
        }
    }
}
