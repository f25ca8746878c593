/*
 * Chooses, from a list of candidate job solutions, the one with the highest combined score for a
 * target project. For each candidate, every target detail marked to join the calculation is mapped
 * by its target type to a calculator. The scores these calculators give for the whole candidate
 * list are then summed.
 */
using CYVIVO.APS.Scheduling.TargetProjects.Enums;
using CYVIVO.APS.Scheduling.TargetProjects.Models;
using CYVIVO.APS.Simulations.Solver;
using System.Collections.Generic;

namespace CYVIVO.APS.Simulations.RuleSolver.OptimizeTargetProjects
{
    public class TargetProjectCaculater
    {
        /// <summary>
        /// Returns null for an empty list. On equal scores, a non-reverse candidate wins with an
        /// earlier ToEnd and a reverse candidate wins with a later ToStart. Otherwise the first
        /// candidate with the top score is kept.
        /// </summary>
        public JobSolution SelectBestJobSolution(IEnumerable<JobSolution> lstJs, Solution solution, TargetProjectInfo targetProject)
        {
            JobSolution best = null;
            var max = decimal.MinValue;
            foreach (var js in lstJs)
            {
                var score = CaculationJobSolutionScore(lstJs, js, solution, targetProject);
                // For example, take two non-reverse candidates that both score 5, with ToEnd 10
                // and then 8: the second replaces the first. The best != null check keeps the tie
                // test off the first pass.
                if (score > max || 
                    (score == max && best != null && (( !js.Job.IsReverse && js.ToEnd < best.ToEnd) || (js.Job.IsReverse && js.ToStart > best.ToStart))) )
                {
                    max = score;
                    best = js;
                }
            }
            return best;
        }

        private decimal CaculationJobSolutionScore(IEnumerable<JobSolution> lstJs, JobSolution js, Solution solution, TargetProjectInfo targetProject)
        {
            TargetCaculater tc = null;
            var score = 0M;
            //選出多個目標分數的總合
            foreach (TargetProjectDetailInfo detail in targetProject.DetailList)
            {
                //目標是否加入作為計分指標
                if (!detail.DoJoinCal)
                {
                    // A skipped detail adds nothing to the total, so if every detail is skipped
                    // the score is 0.
                    continue;
                }

                // Every calculator gets the same solution and candidate and differs only in the
                // detail it scores.
                switch (detail.OptimizeTargetType)
                {
                    case TargetType.DeliveryFinish:
                        tc = new DeliveryFinishCaculater(solution, js, detail);
                        break;
                    case TargetType.ProduceEfficiency:
                        tc = new ProduceEfficiencyCaculater(solution, js, detail);
                        break;
                    case TargetType.ContinueProduce:
                        tc = new ContinueProduceCaculater(solution, js, detail);
                        break;
                    case TargetType.ProductSwitchCost:
                        tc = new ProductSwitchCostCaculater(solution, js, detail);
                        break;
                    case TargetType.FinishTime:
                        tc = new FinishedTimeCaculater(solution, js, detail);
                        break;
                    case TargetType.DeviceActivation:
                        tc = new DeviceActivationCaculater(solution, js, detail);
                        break;
                    case TargetType.SemiStoreCost:
                        tc = new SemiStoreCostCaculater(solution, js, detail);
                        break;
                }

                // tc stays null until some detail matches one of the listed target types.
                if (tc != null)
                    score += tc.ScordCaculation(lstJs);
            }
            return score;
        }
    }
}
