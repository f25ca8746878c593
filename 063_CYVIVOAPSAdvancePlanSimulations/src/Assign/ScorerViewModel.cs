/*
 * Holds one factory's weight factors and scores; TotalScore sums Scores each time it is read, so
 * WeightFactor never changes it, and the empty lists from the constructor give zero.
 */
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign
{
    /// <summary>
    /// 得分结果显示
    /// </summary>
    public class ScorerViewModel
    {
        public ScorerViewModel()
        {
            WeightFactor = new List<double>();
            Scores = new List<double>();
        }
        public double FactoryId { get; set; }
        public List<double> WeightFactor { get; set; }
        public List<double> Scores { get; set; }
        public double TotalScore
        {
            get { return Scores.Sum(); }
        }
    }
}
