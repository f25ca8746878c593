/*
 * Tests for the advance plan simulation: the wait time KPI, exception queries, the capacity quota
 * pool and per-facility load pillars. The first three tests link APLoadingData objects in memory
 * through their relation dictionaries. Rows without suggested dates stand for unscheduled orders.
 * The quota test saves rows through RF.Save. The facility test builds one-day calendar, capacity
 * and loading pools inside a UIDataCreator. Both derive their ids from _key by small offsets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.AdvancePlan.CapacityQuotas;
using CYVIVO.APS.AdvancePlan.Simulations;
using CYVIVO.APS.AdvancePlan.Simulations.ExceptionSearch;
using CYVIVO.APS.AdvancePlan.Simulations.KpiParamSettings;
using CYVIVO.APS.AdvancePlan.Simulations.Pool;
using CYVIVO.APS.AdvancePlan.Simulations.VersionCompares;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Calendars;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 063 的高级计划模拟：等待工时指标跳过尚未排定的前工序；异常查询（延期、前后关系）跳过尚未排定的订单；
    /// 按工厂设置的产能额度各归各工厂；按资源展开的负载柱含该资源的全部负载
    /// </summary>
    [Collection("DataTests")]
    public class AdvancePlanSimulationTests
    {
        private static readonly Random _random = new Random();
        /// <summary>
        /// Per-instance key in 900000001..989999999, drawn from the shared static Random; the
        /// database tests add +1, +2, +3 to it for further ids.
        /// </summary>
        private readonly double _key = 900000000 + _random.Next(1, 90000000);

        /// <summary>
        /// xUnit creates a new instance per test, so the CapacityQuota table is migrated before
        /// every test in this class.
        /// </summary>
        public AdvancePlanSimulationTests()
        {
            PartTables.Migrate(typeof(CapacityQuota));
        }

        [Fact]
        public void Wait_time_kpi_ignores_a_predecessor_not_yet_scheduled()
        {
            var scheduledPre = new APLoadingData { ProcessTechOrderId = 1, ProcessSuggestStart = new DateTime(2026, 3, 2, 8, 0, 0), ProcessSuggestEnd = new DateTime(2026, 3, 3, 15, 0, 0) };
            var unscheduledPre = new APLoadingData { ProcessTechOrderId = 2 };
            var order = new APLoadingData { ProcessTechOrderId = 3, ProcessSuggestStart = new DateTime(2026, 3, 5, 6, 0, 0), ProcessSuggestEnd = new DateTime(2026, 3, 6, 18, 0, 0) };
            // The order has two end-start predecessors, one with dates and one without.
            order.PrepositionRelationOrders[ProductRelation.EndStartRel] = new List<APLoadingData> { scheduledPre, unscheduledPre };

            var hours = new WaitTimeApKpi().SummaryQuota(null, new List<APLoadingData> { scheduledPre, unscheduledPre, order }, new List<APLoadingData>());

            // The summary comes back as a string; only the dated predecessor is expected to count.
            Assert.Equal("30", hours);
        }

        [Fact]
        public void Delay_exception_query_skips_an_order_not_yet_scheduled()
        {
            var late = new APLoadingData { ID = 1, ProductOrderId = 11, RequireDelivery = new DateTime(2026, 3, 18), ProcessSuggestStart = new DateTime(2026, 3, 15), ProcessSuggestEnd = new DateTime(2026, 3, 20) };
            var unscheduled = new APLoadingData { ID = 2, ProductOrderId = 12, RequireDelivery = new DateTime(2026, 3, 18) };
            // Rows are keyed by their loading row ID.
            var ctrl = new ExceptionController(new Dictionary<double, APLoadingData> { { 1, late }, { 2, unscheduled } }, null);

            // The row "late" ends 3-20, two days after its required 3-18, which matches DelayDays
            // = 2. The unscheduled row has a required date but no end, and it is expected to be
            // left out.
            var found = ctrl.GetAPLoadingData(new ApExceptionQuery { IsDelay = true, DelayDays = 2 });

            Assert.Equal(new[] { 11d }, found.Select(p => p.ProductOrderId).ToArray());
        }

        [Fact]
        public void Product_relation_exception_query_skips_a_successor_not_yet_scheduled()
        {
            var pre = new APLoadingData { ID = 1, ProductOrderId = 21, ProcessSuggestStart = new DateTime(2026, 3, 10), ProcessSuggestEnd = new DateTime(2026, 3, 12) };
            var next = new APLoadingData { ID = 2, ProductOrderId = 22 };
            pre.PostpositionRelationOrders[ProductRelation.EndStartRel] = new List<APLoadingData> { next };
            next.PrepositionRelationOrders[ProductRelation.EndStartRel] = new List<APLoadingData> { pre };
            var ctrl = new ExceptionController(new Dictionary<double, APLoadingData> { { 1, pre }, { 2, next } }, null);

            var found = ctrl.GetAPLoadingData(new ApExceptionQuery { IsProductRel = true });

            // No row is expected, not even the scheduled predecessor.
            Assert.Empty(found);
        }

        [Fact]
        public void Capacity_quotas_set_per_factory_apply_each_to_its_own_factory()
        {
            double tech = _key, factory1 = _key + 1, factory2 = _key + 2, group = _key + 3;
            RF.Save(new CapacityQuota { FactoryId = factory1, ProcessTechId = tech, LoadDailyUpperHours = 8 });
            RF.Save(new CapacityQuota { FactoryId = factory2, ProcessTechId = tech, LoadDailyUpperHours = 10 });
            // A quota with no FactoryId, expected back when the lookup passes no factory.
            RF.Save(new CapacityQuota { ProcessTechId = tech, LoadDailyUpperHours = 12 });

            var pool = new CapacityQuotaPool();
            // Loads quotas for both factories; group is not part of any saved quota.
            pool.Load(new List<double> { factory1, factory2 });

            // Each factory gets its own upper hours (8 and 10), and the null-factory lookup gets
            // the factory-less quota (12).
            Assert.Equal(new decimal?[] { 8, 10, 12 }, new[]
            {
                pool.GetCapacityQuota(factory1, group, tech, null, null)?.LoadDailyUpperHours,
                pool.GetCapacityQuota(factory2, group, tech, null, null)?.LoadDailyUpperHours,
                pool.GetCapacityQuota(null, group, tech, null, null)?.LoadDailyUpperHours
            });
        }

        [Fact]
        public void The_per_facility_view_shows_the_load_of_the_facility_when_locked_loads_are_not_split_out()
        {
            // Migrates the tables of every mapped entity type in the "master" database.
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes());
            double factory = _key, techType = _key + 1, group = _key + 2;
            var day = DateTime.Today;
            var line = new Facility { ID = _key + 3, FacilityName = "一号线", FactoryID = factory, ProcessTechTypeId = techType, GroupID = group };
            var creator = new UIDataCreator();
            creator.FaPool.LoadingFacility(null);
            // Calendar, capacity and loading pools all cover the single day.
            var calendar = new CalendarPool(day, day);
            creator.CapacityPool = new CapacityPool(calendar);
            creator.LoadingPool = new LoadingPool(calendar);
            creator.LoadingPool.Load(day, day, new List<Facility> { line });
            // 计划员把 8 小时的负荷排到这条线上（锁定负载未单独显示）
            var load = new APLoadingData { FacotryId = factory, ProcessTechTypeId = techType, ResourceGroupId = group, Amount = 8, ProcessSuggestStart = day.AddHours(8), ProcessSuggestEnd = day.AddHours(16),
                LoadingDetails = new List<APLoadingDetail> { new APLoadingDetail { ResourceGroupId = group, LoadingDate = day, LoadingValue = 8, PlanAmount = 8 } } };
            // The ID is generated before the row is added to the loading pool.
            load.GenerateID();
            creator.LoadingPool.AddLoadingData(load);

            var rows = creator.GenerateFacilityPillarContainerRow(new List<DateCycle> { new DateCycle(day, day, DateCycleType.Day) },
                new FacilityGroup { FactoryId = factory, ProcessTechTypeId = techType, ResourceGroupID = group, GroupDetailList = new List<Facility> { line } });

            // One day cycle gives one row, whose Climax is expected to equal the 8 hours loaded on
            // the line's group.
            Assert.Equal(8d, Assert.Single(rows).Climax);
        }
    }
}
