/*
 * Default chooser that returns a new one-element list holding the first job; First throws on an
 * empty list.
 */
using CYVIVO.APS.Simulations.Solver.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations.Solver.Impls
{
    public class JobsChoose : IScheduleChoose
    {
        public List<Job> ChooseJob(Solution solution, List<Job> jobList)
        {
            return new List<Job>() { jobList.First() };
        }
    }
}
