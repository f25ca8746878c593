/*
 * Restricts a job's candidate segments so that none starts before the latest raw-material kitting
 * date among the active details that have one. With no such dates, the list and any single segment
 * pass unchanged. Otherwise CalculateJobUsableSpace trims or drops early segments, and
 * IsUsableSpace rejects any segment starting too soon.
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
    /// 齐料日期
    /// </summary>
    [ConstraintPoint("齐料日期约束", "", 10, 1, 2)]
    public class KittingUsableSpace : IUsableSpace
    {
        public List<TimeSegment> CalculateJobUsableSpace(Solution solution, Job job, List<TimeSegment> lstSpaces)
        {
            var evnetList = job.ActiveDetails.Where(p => p.RawMaterialDate != null).Select(p => p.RawMaterialDate.Value).ToList();

            if(evnetList.Count==0)
            {
                return lstSpaces;
            }

            // The latest date governs: material ready on the 2nd and the 6th means work may start
            // only from the 6th.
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
                    // A segment ending before the kitting date is discarded. A segment ending
                    // exactly on it falls through every branch and is discarded too.
                    continue;
                }
                else if (ts.FromTime <= locValue && locValue < ts.ToTime)
                {
                    // The segment is changed on the caller's object. FromTime becomes the kitting
                    // date and From grows by the calendar work hours skipped.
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
            var evnetList = job.ActiveDetails.Where(p => p.RawMaterialDate != null).Select(p => p.RawMaterialDate.Value).ToList();

            if (evnetList.Count == 0)
            {
                return true;
            }

            // Same rule as the list filter, applied to one segment's start time.
            DateTime locValue = evnetList.Max();
            if (ts.FromTime < locValue)
            {
                return false;
            }

            return true;
        }

    }
}
