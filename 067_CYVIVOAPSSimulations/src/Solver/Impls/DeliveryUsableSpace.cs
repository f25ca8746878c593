/*
 * Restricts a job's candidate time segments so that none ends after the earliest promised delivery
 * among the job's active details. CalculateJobUsableSpace filters and trims a whole list, and
 * IsUsableSpace applies the same end rule to one segment. GetUsableSpace passes a segment through
 * unchanged.
 */
using CYVIVO.APS.Common.Schedulings.Attributes;
using CYVIVO.APS.Simulations.Solver.ConstraintResource;
using CYVIVO.APS.Simulations.Solver.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations.Solver.Impls
{
    /// <summary>
    /// 产品交期约束
    /// </summary>
    [ConstraintPoint("工厂交期约束", "", 20, 1, 1)]
    public class DeliveryUsableSpace : IUsableSpace
    {
        public List<TimeSegment> CalculateJobUsableSpace(Solution solution, Job job, List<TimeSegment> lstSpaces)
        {

            List<DateTime> locDeliveryDate = job.ActiveDetails.Select(p => p.PromiseDelivery).ToList();

            // Min throws InvalidOperationException when the job has no active details, so at least
            // one is required. With promises on the 10th and 12th, the deadline is the 10th.
            DateTime locValue = locDeliveryDate.Min();


            List<TimeSegment> deliveryDateContraintSpaces = new List<TimeSegment>();
            foreach (var ts in lstSpaces)
            {
                if (ts.ToTime <= locValue)
                {
                    deliveryDateContraintSpaces.Add(ts);
                }
                else if (ts.FromTime >= locValue)
                {
                    // A segment that starts exactly at the deadline is dropped, while one that
                    // ends exactly on it is kept by the first branch.
                    continue;
                }
                else if (ts.FromTime <= locValue && locValue < ts.ToTime)
                {
                    // A segment straddling the deadline is trimmed in place on the caller's
                    // object. ToTime is set to the deadline, and To is shifted by the work hours
                    // the calendar reports between the old end and the deadline.
                    double consume = solution.Sim.CalPool.CalculateWorkHours(ts.ResourceID, ts.ToTime, locValue);
                    ts.ToTime = locValue;
                    ts.To += consume;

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
            List<DateTime> locDeliveryDate = job.ActiveDetails.Select(p => p.PromiseDelivery).ToList();

            DateTime locValue = locDeliveryDate.Min();

            if (ts.ToTime > locValue)
                return false;
            else
                return true;
        }
    }
}
