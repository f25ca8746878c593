/*
 * Restricts a job's candidate segments so that none starts before the latest key-event completion
 * date among the active details that carry one. When no detail has such a date, every segment
 * passes unchanged. Otherwise CalculateJobUsableSpace filters and trims the list, and
 * IsUsableSpace applies the same start rule to one segment.
 */
using CYVIVO.APS.Common.Schedulings.Attributes;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Simulations.Solver.ConstraintResource;
using CYVIVO.APS.Simulations.Solver.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations.Solver.Impls
{
    /// <summary>
    /// 关键事件约束
    /// </summary>
    [ConstraintPoint("关键事件约束", "", 0, 1, 2)]
    public class KeyEventUsableSpace : IUsableSpace
    {
        public List<TimeSegment> CalculateJobUsableSpace(Solution solution, Job job, List<TimeSegment> lstSpaces)
        {
            var evnetList = job.ActiveDetails.Where(p => p.CruxCompleteDate != null).Select(p => p.CruxCompleteDate.Value).ToList();

            if (evnetList.Count == 0)
            {
                return lstSpaces;
            }
            // Max is taken, so with key events on the 3rd and 5th a segment must start on or after
            // the 5th.
            DateTime locValue = evnetList.Max();

            List<TimeSegment> deliveryDateContraintSpaces = new List<TimeSegment>();
            foreach (var ts in lstSpaces)
            {
                if (ts.FromTime >= locValue)
                {
                    deliveryDateContraintSpaces.Add(ts);
                }
                else if (ts.ToTime < locValue)
                {
                    // Segments ending before the date are dropped. One ending exactly on the date
                    // matches no branch and is dropped as well.
                    continue;
                }
                else if (ts.FromTime <= locValue && locValue < ts.ToTime)
                {
                    // A straddling segment is trimmed in place on the caller's object. FromTime
                    // moves to the date, and From advances by the work hours between the old start
                    // and the date.
                    double consume = solution.Sim.CalPool.CalculateWorkHours(ts.ResourceID, ts.FromTime, locValue);
                    ts.FromTime = locValue;
                    ts.From += consume;
                    deliveryDateContraintSpaces.Add(ts);
                }
            }

            return deliveryDateContraintSpaces;
        }

        public List<TimeSegment> GetUsableSpace(Solution solution, Job job, TimeSegment ts)
        {
            return new List<TimeSegment> { ts };
        }

        public bool IsUsableSpace(Solution solution, Job job, TimeSegment ts)
        {
            var evnetList = job.ActiveDetails.Where(p => p.CruxCompleteDate != null).Select(p => p.CruxCompleteDate.Value).ToList();
            if (evnetList.Count == 0)
            {
                return true;
            }

            // Mirrors the list filter for a single segment: any start earlier than the latest
            // key-event date is rejected, while an end time alone never is.
            DateTime locValue = evnetList.Max();
            if (ts.FromTime < locValue)
            {
                return false;
            }

            return true;
        }
    }
}
