/*
 * Chooses a mould bar and a time window for a job on a resource. Init loads the bar ids of each
 * mould from the simulation's sub-resource pool. SetOptimalMouldBar asks GetAvailableSpaces for a
 * window, using the per-bar handles passed to the constructor, and on success writes the bar and
 * times into the caller's segment. Init must run first, since DicMould is unset until then.
 */
using System.Linq;
using System.Collections.Generic;
using CYVIVO.APS.Simulations.Solver.ConstraintResource;
using CYVIVO.APS.Common.BinarySorts;

namespace CYVIVO.APS.Simulations.Solver.RuleAlgorithm
{
    public class MouldDataHandle
    {
        public Simulation Sim
        {
            get
            {
                return _Solution.Sim;

            }
        }
        protected JobSolutionPool JobResultPool
        {
            get
            {
                return _Solution.JobResultPool;

            }
        }

        protected Solution _Solution
        {
            get;
            set;
        }

        /// <summary>
        /// Maps a mould id to its bar ids; GetAvailableSpaces reads it by job.MouldId.
        /// </summary>
        public Dictionary<double, List<double>> DicMould
        {
            get;
            set;
        }
        /// <summary>
        /// Maps a bar id to the handle that tracks that bar's booked time; a bar missing here is
        /// taken as wholly free.
        /// </summary>
        protected Dictionary<double, SubResourceHandle> DicMouldTimeController
        {
            get;
            set;
        }

        public MouldDataHandle(Dictionary<double, SubResourceHandle> dicMouldTimeController, Solution solution)
        {
            DicMouldTimeController = dicMouldTimeController;
            _Solution = solution;
        }

        public void Init(List<double> mouldIdList)
        {
            DicMould = Sim.SubResPool.GetSubResourceBarRelation(mouldIdList);
        }

        /// <summary>
        /// ts changes only on success; on false it keeps its original bar ids and times.
        /// </summary>
        public bool SetOptimalMouldBar(double resId, Job job, double duration, TimeSegment ts)
        {
            bool result = false;
            TimeSegment rulets = GetAvailableSpaces(resId, job, duration, ts);
            if (rulets != null)
            {
                ts.SubResourceBarID = rulets.SubResourceBarID;
                ts.MouldBarID = rulets.MouldBarID;
                ts.SetTime(rulets.From, rulets.To, rulets.FromTime, rulets.ToTime);
                result = true;
            }
            return result;
        }
        private TimeSegment GetAvailableSpaces(double resId, Job job, double duration, TimeSegment ts)
        {
            TimeSegment rulets = null;
            List<TimeSegment> availableMouldBarList = new List<TimeSegment>();
            List<double> mouldBarIdList = null;
            // A mould with no bar entry yields null, which SetOptimalMouldBar reports as false.
            if (!DicMould.TryGetValue(job.MouldId, out mouldBarIdList))
            {
                return rulets;
            }

            JobSolution jsPre = JobResultPool.GetPrevJs(ts.FromTime, resId, new List<string>());
            JobSolution jsNext = JobResultPool.GetNextJs(ts.ToTime, resId, new List<string>());
            // The preferred bar is the one used by the adjacent job on this resource: the earlier
            // job for forward jobs, the later one for reversed jobs; with no such job it stays 0.
            double firstBarId = 0;
            if (jsPre != null && !job.IsReverse)
                firstBarId = jsPre.MouldBarID;
            if (jsNext != null && job.IsReverse)
                firstBarId = jsNext.MouldBarID;

            bool hasFinnd = false;
            
            // True sorts above false, so the preferred bar comes first and the rest follow by
            // ascending id; e.g. bars 5, 3, 7 with preferred 7 give 7, 3, 5.
            foreach (double barId in mouldBarIdList.OrderByDescending(p => p == firstBarId).ThenBy(p => p))
            {
                SubResourceHandle resHandle = null;
                // A bar without a time controller has nothing booked, so the requested window is
                // taken unchanged on it and the search stops.
                if (!DicMouldTimeController.TryGetValue(barId, out resHandle))
                {
                    TimeSegment emptyBarTs = ts.DeepCopy();
                    emptyBarTs.SubResourceBarID = barId;
                    emptyBarTs.MouldBarID = barId;
                    rulets = emptyBarTs;
                    hasFinnd = true;
                    break;
                }
                double frontReserveTime = resHandle.GetFrontReserve(job, ts, barId, ts.SubResBarIdList, _Solution);
                double postReserveTime = resHandle.GetPostReserve(job, ts, barId, ts.SubResBarIdList, _Solution);
                List<TimeSegment> availableList = resHandle.GetAvailableSpace(ts, duration, frontReserveTime, postReserveTime, _Solution);
                if (availableList.Any())
                {
                    // Forward jobs take the last free window on the bar, reversed jobs the first.
                    TimeSegment availableTs = availableList.First();
                    if (!job.IsReverse)
                    {
                        availableTs = availableList.Last();
                    }
                    availableTs.SubResourceBarID = barId;
                    availableTs.MouldBarID = barId;
                    availableMouldBarList.Add(availableTs);
                    rulets = availableTs;
                    if (!job.IsReverse)
                    {
                        // A window within 2 seconds of the requested start (end for reversed jobs)
                        // is an exact fit and ends the search; e.g. a 1.5 s gap stops it, a 2 s
                        // gap does not.
                        double gaped = (ts.FromTime - availableTs.FromTime).TotalSeconds;
                        if(gaped < 2 && gaped >-2)
                        {
                            hasFinnd = true;
                            break;
                        }
                    }
                    else
                    {
                        double gaped = (ts.ToTime - availableTs.ToTime).TotalSeconds;
                        if(gaped < 2 && gaped > -2)
                        {
                            hasFinnd = true;
                            break;
                        }
                    }
                }
            }
            // Without an exact fit, forward jobs take the earliest-starting candidate and reversed
            // jobs the latest-ending one, with ties going to the preferred bar; with no candidates
            // the result is null.
            if (!hasFinnd)
            {
                if (!job.IsReverse)
                    rulets = availableMouldBarList.OrderBy(p => p.FromTime).ThenByDescending(p => p.MouldBarID == firstBarId).FirstOrDefault();
                else
                    rulets = availableMouldBarList.OrderByDescending(p => p.ToTime).ThenByDescending(p => p.MouldBarID == firstBarId).FirstOrDefault();
            }
            return rulets;
        }
    }
}
