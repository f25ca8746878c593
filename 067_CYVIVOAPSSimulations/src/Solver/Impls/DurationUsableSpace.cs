/*
 * Keeps only the candidate segments whose own Duration can hold the job's resource-limited
 * consumption over that segment's time window, allowing a shortfall of up to
 * RuleParameter.AccuracyValue. The single-segment check always accepts, and GetUsableSpace passes
 * a segment through unchanged.
 */
using CYVIVO.APS.Common.Schedulings.Attributes;
using CYVIVO.APS.Simulations.Solver.ConstraintResource;
using CYVIVO.APS.Simulations.Solver.Interfaces;
using System.Collections.Generic;

namespace CYVIVO.APS.Simulations.Solver.Impls
{
    /// <summary>
    /// 整单产生的时间约束
    /// </summary>
    [ConstraintPoint("整单约束", "", 110, 1, 3)]
    public class DurationUsableSpace : IUsableSpace
    {
        public List<TimeSegment> CalculateJobUsableSpace(Solution solution, Job job, List<TimeSegment> lstSpaces)
        {
            List<TimeSegment> lstRealSpace = new List<TimeSegment>();

            foreach (var ts in lstSpaces)
            {
                //需要对时间计算，Duration是以天数预定的时间，计算出来的 是按照日历耗费的时间
                double locCosTime = job.GetResourceLimitConsumption(solution.Sim, ts.ResourceID, ts.FromTime, ts.ToTime);

                //这里算出来的duration是按照实际的数量算出来的工时，所以用duration，因为小于0.001的精度在其他方面已经允许
                if (ts.Duration - locCosTime >= -RuleParameter.AccuracyValue)
                {
                    // Example: a Duration of 8 against a consumption of 8 plus less than
                    // AccuracyValue still passes. Kept segments stay in input order and are not
                    // modified.
                    lstRealSpace.Add(ts);
                }
            }
            return lstRealSpace;
          
        }

        public List<TimeSegment> GetUsableSpace(Solution solution, Job job, TimeSegment ts)
        {
            return new List<TimeSegment> { ts };
        }

        public bool IsUsableSpace(Solution solution, Job job, TimeSegment ts)
        {
            return true;
        }
    }
}
