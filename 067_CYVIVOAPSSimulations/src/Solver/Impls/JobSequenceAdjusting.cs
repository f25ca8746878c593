/*
 * Default sequence adjuster that leaves job order untouched and returns the same list instance it
 * receives.
 */
using CYVIVO.APS.Simulations.Solver.Interfaces;
using System.Collections.Generic;

namespace CYVIVO.APS.Simulations.Solver.Impls
{
    public class JobSequenceAdjusting : IScheduleAdjusting
    {
        public List<Job> AdjustJobSequence(Solution solution, List<Job> jobList)
        {
            return jobList;
        }
    }
}
