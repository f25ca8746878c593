/*
 * Keeps a sorted list of time segments already booked on one resource and answers whether a new
 * segment overlaps them or where free space lies. The list is ordered and searched through the
 * three comparers set in the constructor. AddUsed and DeepCopyResource store new copies, not the
 * caller's objects. After ClearMemoryData the list is null, so only ValidateSortList and
 * ClearMemoryData still check for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Simulations.Solver.ConstraintResource;
using CYVIVO.APS.Common.BinarySorts;

namespace CYVIVO.APS.Simulations.Solver.RuleAlgorithm
{
    public class OrbitResourceHandle
    {
        public double ID
        {
            get;
            set;
        }

        public TimeSegmentSortList<TimeSegment> LstUsed
        {
            get;
            private set;
        }

        public OrbitResourceHandle(double id)
        {
            LstUsed = new TimeSegmentSortList<TimeSegment>();
            LstUsed.OperationComparer = new TimeSegmentComparer();
            LstUsed.PreComparer = new TimeSegmentPreComparer();
            LstUsed.NextComparer = new TimeSegmentNextComparer();
            this.ID = id;
        }
        public OrbitResourceHandle DeepCopyResource()
        {
            OrbitResourceHandle resHandle = new OrbitResourceHandle(this.ID);
            // Only From, To, the two times, ResourceID, SubResourceBarID and JobId are carried
            // into each copy.
            foreach (TimeSegment ts in LstUsed)
            {
                TimeSegment dts = new TimeSegment(ts.From, ts.To, ts.FromTime, ts.ToTime)
                {
                    ResourceID = ts.ResourceID,
                    SubResourceBarID = ts.SubResourceBarID,
                    JobId = ts.JobId
                };
                resHandle.LstUsed.Add(dts);
            }
            return resHandle;
        }
        public void AddUsed(TimeSegment ts)
        {
            // Storing a copy means later edits to the caller's segment do not change the booked
            // entry.
            TimeSegment usedTs = new TimeSegment(ts.From, ts.To, ts.FromTime, ts.ToTime)
            {
                ResourceID = ts.ResourceID,
                SubResourceBarID = ts.SubResourceBarID,
                JobId = ts.JobId
            };
            LstUsed.Add(usedTs);
        }

        public void RemoveUsed(TimeSegment ts)
        {
            LstUsed.Remove(ts);
        }

        public virtual bool AvailableSpace(TimeSegment ts)
        {
            // Any overlap with a booked segment makes the slot unavailable.
            if (LstUsed.IsIntersection(ts))
            {
                return false;
            }
            return true;
        }


        public virtual List<TimeSegment> GetAvailableSpace(TimeSegment ts, double duration, Simulation sim)
        {
            int? startCheckIndex = null;
            ICustomComparer<TimeSegment, DateTime> comparer = LstUsed.NextComparer as ICustomComparer<TimeSegment, DateTime>;
            if (comparer != null)
            {
                // The index found for ts.ToTime is used only when it falls inside the list. The
                // search then starts one past it, e.g. index 3 gives 4. Otherwise no start index
                // is passed.
                int index = LstUsed.LocationIndex(ts.ToTime, comparer);
                if (index >= 0 && index < LstUsed.Count)
                {
                    startCheckIndex = index;
                }
            }
            return ts.ExcludeTimeSegment(LstUsed, duration, sim, startCheckIndex == null ? (int?)null : startCheckIndex + 1);
        }

        public virtual bool ValidateSortList()
        {
            bool result = true;
            if (LstUsed != null)
            {
                result = LstUsed.ValidateSortList();
            }
            return result;
        }
        public virtual void ClearMemoryData()
        {
            if (LstUsed != null)
            {
                LstUsed.Clear();
                LstUsed = null;
            }
        }
    }
}
