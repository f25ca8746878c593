/*
 * Keeps facilities looked up by ID and grouped by factory, and returns detail items from a nested
 * lookup keyed by process tech type, factory, group and day. Load replaces both facility lookups,
 * and CheckContains reads the factory grouping, so it returns false until Load has supplied
 * facilities. GetData limits the requested range to the calendar pool's From and To, which is why
 * the constructor needs a CalendarPool.
 */
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Calendars;
using CYVIVO.APS.Common.Facilitys;

using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    public class DataPool
    {
        /// <summary>
        /// Built with ToDictionary in Load, so two facilities with the same ID make Load throw.
        /// </summary>
        protected Dictionary<double, Facility> DicFas { get; set; } = new Dictionary<double, Facility>();
        protected Dictionary<double, List<Facility>> DicFoFas { get; set; } = new Dictionary<double, List<Facility>>();

        public DataPool(CalendarPool calendarPool)
        {
            CalPool = calendarPool;
            DicDetails = new Dictionary<double, Dictionary<double, Dictionary<double, Dictionary<DateTime, List<PillarItemDetail>>>>>();
        }

        protected CalendarPool CalPool { get; set; }
        protected StandarUnitPool UnitPool { get; set; }
        
        /// <summary>
        /// Keys nest as process tech type, then factory, then group, then day; each day holds a
        /// list of details.
        /// </summary>
        protected Dictionary<double, Dictionary<double, Dictionary<double, Dictionary<DateTime, List<PillarItemDetail>>>>> DicDetails { get; set; }
        protected Dictionary<double, Dictionary<double, Dictionary<double, Dictionary<DateTime, Dictionary<PillarItemType, double>>>>> DicDetailTotals { get; set; }



        public virtual void Load(DateTime from, DateTime to, IEnumerable<Facility> fas)
        {
            // A null collection resets both lookups to empty instead of failing.
            if (fas == null)
            {
                DicFas = new Dictionary<double, Facility>();
                DicFoFas = new Dictionary<double, List<Facility>>();
            }
            else
            {
                DicFas = fas.ToDictionary(x => x.ID);
                var lstGroupFoFas = fas.GroupBy(x => x.FactoryID);
                this.DicFoFas = new Dictionary<double, List<Facility>>();
                lstGroupFoFas.ForEach(x => this.DicFoFas[x.Key] = x.ToList());
            }
        }

        /// <summary>
        /// Returns false for an unknown factory and true for an empty request. Otherwise every
        /// requested id must appear, e.g. facilities with types {1,2} pass {1,2} but fail {1,3}.
        /// </summary>
        public bool CheckContains(double foId, IEnumerable<double> lstProTechTypeId)
        {
            if (!DicFoFas.ContainsKey(foId)) return false;
            var lstOtherTechTypeId = DicFoFas[foId].Select(x => x.ProcessTechTypeId);
            foreach (var proTechTypeId in lstProTechTypeId)
            {
                if (!lstOtherTechTypeId.Contains(proTechTypeId)) return false;
            }
            return true;
        }
        
        public virtual List<PillarItemDetail> GetData(DateCycle cycle, double processTechTypeId, double factoryId, double? resGroupId)
        {
            return GetData(cycle.From, cycle.To, processTechTypeId,factoryId, resGroupId);    
        }

        public virtual List<PillarItemDetail> GetData(DateTime from, DateTime to, double processTechTypeId, double factoryId, double? groupId)
        {
            var lst = new List<PillarItemDetail>();
            if (!DicDetails.ContainsKey(processTechTypeId)) return lst;
            if (!DicDetails[processTechTypeId].ContainsKey(factoryId)) return lst;

            // Clamping to the calendar bounds keeps the daily loop inside the pool's range.
            if (from < CalPool.From)
            {
                from=CalPool.From;
            }
            if (to > CalPool.To)
            {
                to=CalPool.To;
            }

            if (groupId.HasValue)
            {
                if (!DicDetails[processTechTypeId][factoryId].ContainsKey(groupId.Value)) return lst;
                // The loop steps one day at a time and includes both ends. Day keys must equal
                // each stepped value exactly, so a from with a time of day only finds entries at
                // that time.
                for (var dt = from; dt <= to; dt = dt.AddDays(1))
                {
                    if (DicDetails[processTechTypeId][factoryId][groupId.GetValueOrDefault()].ContainsKey(dt))
                    {
                        lst.AddRange(DicDetails[processTechTypeId][factoryId][groupId.GetValueOrDefault()][dt]);
                    }
                }
                return lst;
            }
            else
            {
                // With no group given, it walks each group in key order and, within each group,
                // each day.
                foreach (var key in DicDetails[processTechTypeId][factoryId].Keys)
                {
                    for (var dt = from; dt <= to; dt = dt.AddDays(1))
                    {
                        if (DicDetails[processTechTypeId][factoryId][key].ContainsKey(dt))
                        {
                            lst.AddRange(DicDetails[processTechTypeId][factoryId][key][dt]);
                        }
                    }
                }
                return lst.ToList();
            }

        }
    }
}
