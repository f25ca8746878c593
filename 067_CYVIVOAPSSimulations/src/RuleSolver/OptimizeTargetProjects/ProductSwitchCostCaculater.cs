/*
 * Grades one job's switch cost on its resource against the switch costs of every job passed in.
 * GetSwitchCost adds the job's own lead and tail spans and adjusts them with the jobs just before
 * and after it on the same resource. It adds the set times from the simulation's SetTimePool for
 * those neighbour pairs and subtracts the neighbours' own tail and lead spans. The resulting value
 * is graded against the average, minimum and maximum, and the matching score setting gives a
 * signed score weighted by the target coefficient.
 */
using System.Collections.Generic;
using CYVIVO.APS.Simulations.Solver;
using System.Linq;
using CYVIVO.APS.Scheduling.TargetProjects.Models;
using CYVIVO.APS.Scheduling.TargetProjects.Enums;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.Simulations.RuleSolver.OptimizeTargetProjects
{
    /// <summary>
    /// ProductSwitchCostCaculater-产品切换成本计算得分
    /// </summary>
    public class ProductSwitchCostCaculater : TargetCaculater
    {
        /// <summary>
        /// ProductSwitchCostCaculater-产品切换成本计算得分
        /// </summary>
        /// <param name="solution">待算分的方案</param>
        /// <param name="jobSolution">正在计算得分的工单</param>
        /// <param name="target">优化目标项设置</param>
        public ProductSwitchCostCaculater(Solution solution, JobSolution jobSolution, TargetProjectDetailInfo target)
             : base(solution, jobSolution, target)
        {
        }

        /// <summary>
        /// 产品切换成本计算得分
        /// </summary>
        /// <returns>优化目标项得分</returns>
        public override decimal ScordCaculation(IEnumerable<JobSolution> lstJs)
        {
            ProductSwitchCost dfEnum = ProductSwitchCost.Good;
            //当前工单产品切换成本（在制时间+品质时间+欠料时间）
            double switchTime = GetSwitchCost(JobSolutionObj);

            //该方案上的所有工单产品切换成本（在制时间+品质时间+欠料时间）平均值
            List<double> switchTimeLst = lstJs.Select(x => GetSwitchCost(x)).ToList();
            // Average throws InvalidOperationException when lstJs is empty, so at least one job is
            // needed.
            double ave = switchTimeLst.Average();
            
            // The average test comes first, so ties with it are Good. The lowest cost is Ugly, the
            // highest is Bad, below-average costs are Fair and the rest are Normal.
            if (switchTime == ave)
            {
                dfEnum = ProductSwitchCost.Good;
            }
            else if (switchTime == switchTimeLst.Min())
            {
                dfEnum = ProductSwitchCost.Ugly;
            }
            else if (switchTime == switchTimeLst.Max())
            {
                dfEnum = ProductSwitchCost.Bad;
            }
            else if (switchTime < ave)
            {
                dfEnum = ProductSwitchCost.Fair;
            }
            else
            {
                dfEnum = ProductSwitchCost.Normal;
            }

            ScoreParamDetailInfo sp = Target.ScoreDetailList.FirstOrDefault(x => x.ScoreEnumValue == (int)dfEnum);
            if (sp != null)//分值设置均划分到各个区间
            {
                // The score is Score, negated unless PlusMinus is Plus, times Coefficient. If no
                // setting matches, the base class supplies the score.
                return sp.Score * (decimal)(sp.PlusMinus == PlusMinus.Plus ? 1 : -1) * Target.Coefficient;
            }

            return base.ScordCaculation(lstJs);
        }

        /// <summary>
        /// 获取工单的产品切换成本（在制时间+品质时间+欠料时间）
        /// </summary>
        /// <param name="js">工单</param>
        /// <returns></returns>
        private double GetSwitchCost(JobSolution js)
        {
            Simulation sim = SolutionObj.Sim;
            // The CompareTask built from the job, its mould bar and its sub-resource bars is what
            // the set-time lookups compare against neighbouring tasks.
            CompareTask task = js.Job.ToCompareTask(sim, js.MouldBarID, js.SubResBarIdList);

            // The job's own lead span (ToStart to ToProductStart) plus its tail span (ToProductEnd
            // to ToEnd).
            double semiTime = (js.ToProductStart - js.ToStart) + (js.ToEnd - js.ToProductEnd);
            // The neighbours are looked up on the same resource, the previous one by this job's
            // production start time and the next one by its production end time.
            JobSolution prevJs = SolutionObj.JobResultPool.GetPrevJs(js.ToProductStartTime, js.ToResID, new List<string>());
            JobSolution nextJs = SolutionObj.JobResultPool.GetNextJs(js.ToProductEndTime, js.ToResID, new List<string>());
            double preSemiTime = 0;
            double nextSemiTime = 0;
            double setSemiTime = 0;
            double setAfterSemiTime = 0;
            // The previous job's tail span is taken off, and the set time needed going from that
            // job's task to this one is added.
            if (prevJs != null)
            {
                preSemiTime = prevJs.ToEnd - prevJs.ToProductEnd;
                CompareTask preTask = prevJs.Job.ToCompareTask(sim, prevJs.MouldBarID, prevJs.SubResBarIdList);
                setSemiTime = (double)sim.SetTimePool.GetBehindTime(js.ToResID, preTask, task);
            }
            // The next job's lead span is taken off, and the front set time from this task to the
            // next is added.
            if (nextJs != null)
            {
                nextSemiTime = nextJs.ToProductStart - nextJs.ToStart;
                CompareTask nextTask = nextJs.Job.ToCompareTask(sim, nextJs.MouldBarID, nextJs.SubResBarIdList);
                setAfterSemiTime = (double)sim.SetTimePool.GetFrontTime(js.ToResID, nextTask, task);
            }

            // For example, lead 1 and tail 2 with a previous tail of 0.5, a behind time of 1.5 and
            // no next job give 3 + 1.5 - 0.5 = 4. A missing neighbour adds nothing.
            return semiTime + setSemiTime + setAfterSemiTime - preSemiTime - nextSemiTime;
        }
    }
}
