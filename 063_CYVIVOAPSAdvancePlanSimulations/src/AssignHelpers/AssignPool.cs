/*
 * Holds the reference pools that a simulation reads and loads them in one step. LoadPool stores
 * the pools passed in, creates and loads the area, loading-rule and process-step pools itself, and
 * loads the supplied capacity-quota pool. Only after all of that does it set IsLoadPool, which
 * AssignHelper.Initialize checks. LoadPoolOnUIDatacreator takes item info and the other pools from
 * a UIDataCreator and loads a new mold capacity pool before delegating.
 */
using CYVIVO.APS.AdvancePlan.Simulations.Pool;
using CYVIVO.APS.Common.Calendars;
using CYVIVO.APS.Kitting.LoadingAssignRules;
using CYVIVO.Items;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.AdvancePlan.Simulations.AssignHelpers
{
    public class AssignPool
    {
        /// <summary>
        /// Set only by the last step of LoadPool, so an exception thrown by any load leaves it
        /// false.
        /// </summary>
        public bool IsLoadPool { get; protected set; }
        public Dictionary<double, SimpleItemInfo> DicSimpleItemInfo { get; set; }
        public LoadingPool LoadingPool { get; set; }
        public FacilityPool FaPool { get; set; }
        public CapacityPool CapacityPool { get; set; }
        public AreaRulePool AreaPool { get; set; }
        public ProductLeadDayRulePool LoadingRulePool { get; set; }
        public CalendarPool CalPool { get; set; }
        public OffsetRulePool OffsetRulePool { get; set; }
        public CapacityQuotaPool CapacityQuotaPool { get; set; }
        public ProcessStepPool ProcessStepPool { get; set; }
        public MoldCapacityPool MoldCapacityPool { get; set; }
        public void LoadPoolOnUIDatacreator(UIDataCreator UIDataCreator)
        {
            DicSimpleItemInfo = UIDataCreator.DicSimpleItemInfo;
            MoldCapacityPool = new MoldCapacityPool();
            MoldCapacityPool.Load();
            LoadPool(UIDataCreator.LoadingPool,
               UIDataCreator.FaPool,
               UIDataCreator.CapacityPool,
               UIDataCreator.CalPool,
               UIDataCreator.OffsetRulePool,
               UIDataCreator.CapacityQuotaPool
                );
        }
        public void LoadPool(LoadingPool loadingPool,
            FacilityPool faPool,
            CapacityPool capacityPool,
            CalendarPool calPool,
            OffsetRulePool offsetRulePool,
            CapacityQuotaPool capacityQuotaPool)
        {
            LoadingPool = loadingPool;
            FaPool = faPool;
            CapacityPool = capacityPool;
            CalPool = calPool;
            OffsetRulePool = offsetRulePool;
            CapacityQuotaPool = capacityQuotaPool;
            AreaPool = new AreaRulePool();
            AreaPool.Load();
            LoadingRulePool = new ProductLeadDayRulePool();
            LoadingRulePool.Load();
            // Although the capacity-quota pool comes from the caller, it is loaded here, with a
            // null argument; a null pool reference would throw at this call.
            CapacityQuotaPool.Load(null);
            ProcessStepPool = new ProcessStepPool();
            ProcessStepPool.Load();
            IsLoadPool = true;
        }
        /// <summary>
        /// Covers one whole calendar month: month 2 of a leap year runs from day 1 to day 29. A
        /// month outside 1–12 makes the DateTime constructor throw ArgumentOutOfRangeException.
        /// </summary>
        public double GetMonthLoadingTotal(int year, int month, double processTechTypeId, double factoryId, double? groupId)
        {
            double time = 0;

            DateTime startDate = new DateTime(year, month, 1);
            DateTime endDate = startDate.AddMonths(1).AddDays(-1);
            time = LoadingPool.GetMonthLoadingTotal(startDate, endDate, processTechTypeId, factoryId, groupId);
            return time;
        }
    }
}
