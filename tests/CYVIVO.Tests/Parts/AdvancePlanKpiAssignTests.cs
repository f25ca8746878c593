/*
 * Tests for the order KPI calculation and for building assign data. The KPI tests use the Step
 * helper to build loading rows and group them by order id. They pass these rows to
 * CalculateOrderKPI through the nested Kpi subclass, then read DeliveryRate and the abnormal
 * counters. The assign tests call ToAssignData and SplitPlanOrderGroup directly on in-memory
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.AdvancePlan.Simulations;
using CYVIVO.APS.AdvancePlan.Simulations.AdvancePlanKPIs;
using CYVIVO.APS.AdvancePlan.Simulations.Assign;
using CYVIVO.APS.AdvancePlan.Simulations.Assign.Data;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Resources.ProcessTechs;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 063 的预排指标与分派：未排完的订单不让其余订单的交期达成率落空，再算一次时异常数不累加，
    /// 后工序未排时指标照算；负荷行转分派数据时取指定工厂与工厂交期；合单分派失败时错误带回各订单
    /// </summary>
    [Collection("DataTests")]
    public class AdvancePlanKpiAssignTests
    {
        /// <summary>
        /// Random per-instance order id; adding 1 gives a second, distinct order, and the "PO" and
        /// "G" codes are built from it.
        /// </summary>
        private readonly double _key = new Random().Next(1000, 900000);

        /// <summary>
        /// Exists only to reach CalculateOrderKPI from the tests; the base gets a fresh
        /// UIDataCreator.
        /// </summary>
        private class Kpi : AdvancePlanKPI
        {
            public Kpi() : base(new UIDataCreator()) { }

            public void Run(Dictionary<double, List<APLoadingData>> dicPoData) => CalculateOrderKPI(dicPoData);
        }

        /// <summary>
        /// stepNo keeps ProcessTechOrderCode distinct when several steps share one order. The
        /// required delivery is ten days out, after every scheduled end used below (today+1 to
        /// today+3).
        /// </summary>
        private APLoadingData Step(double poId, DateTime? start, DateTime? end, string stepNo = "")
        {
            return new APLoadingData { ProductOrderId = poId, ProductOrderCode = "PO" + poId, ProcessTechOrderCode = "PT" + poId + stepNo,
                RequireDelivery = DateTime.Today.AddDays(10), ProcessSuggestStart = start, ProcessSuggestEnd = end };
        }

        [Fact]
        public void An_order_not_yet_scheduled_does_not_stop_the_delivery_rate_of_the_others()
        {
            var unscheduled = Step(_key, null, null);
            var scheduled = Step(_key + 1, DateTime.Today, DateTime.Today.AddDays(2));
            var kpi = new Kpi();

            kpi.Run(new Dictionary<double, List<APLoadingData>>
            {
                { _key, new List<APLoadingData> { unscheduled } },
                { _key + 1, new List<APLoadingData> { scheduled } }
            });

            // With 0.5 the unscheduled order still counts in the denominator but not as reached: 1
            // of 2 orders.
            Assert.Equal(0.5, kpi.DeliveryRate);
        }

        [Fact]
        public void Calculating_the_kpi_again_does_not_add_up_the_abnormal_start_count()
        {
            var step = Step(_key, DateTime.Today, DateTime.Today.AddDays(2));
            // Raw material arrives a day after the step starts, which makes the start abnormal.
            step.RawMaterialDate = DateTime.Today.AddDays(1);
            var data = new Dictionary<double, List<APLoadingData>> { { _key, new List<APLoadingData> { step } } };
            var kpi = new Kpi();

            kpi.Run(data);
            // Expecting 1 rather than 2 after a second run means the counter restarts at each
            // calculation.
            kpi.Run(data);

            Assert.Equal(1, kpi.AbnormalStartQty);
        }

        [Fact]
        public void A_successor_not_yet_scheduled_leaves_gap_and_relation_counts_at_zero()
        {
            var first = Step(_key, DateTime.Today, DateTime.Today.AddDays(1));
            var next = Step(_key, null, null, "-2");
            var other = Step(_key, DateTime.Today, DateTime.Today.AddDays(3), "-3");
            first.PostpositionRelationOrders.Add(ProductRelation.FinishToStart, new List<APLoadingData> { next });
            next.PrepositionRelationOrders.Add(ProductRelation.FinishToStart, new List<APLoadingData> { first });
            var kpi = new Kpi();

            kpi.Run(new Dictionary<double, List<APLoadingData>> { { _key, new List<APLoadingData> { first, next, other } } });

            // All three steps belong to one order. The step "other" ends at today+3, before the
            // required date, so the rate is 1.0, and the successor without dates adds nothing to
            // the gap or relation counts.
            Assert.Equal((0, 0, 1.0), (kpi.AbnormalGapQty, kpi.AbnormalProductRelationQty, kpi.DeliveryRate));
        }

        [Fact]
        public void Loading_rows_become_assign_data_with_the_appointed_factory_and_the_promise_delivery()
        {
            var promise = DateTime.Today.AddDays(20);
            var rows = new List<APLoadingData>
            {
                new APLoadingData { ProductOrderId = _key, ProductOrderCode = "PO" + _key, FacotryId = 5, AppointFactoryId = 7, PromiseDelivery = promise, ProcessTechOrderCode = "PT1" },
                new APLoadingData { ProductOrderId = _key, ProductOrderCode = "PO" + _key, FacotryId = 5, AppointFactoryId = 7, PromiseDelivery = promise, ProcessTechOrderCode = "PT2" }
            };

            // Both rows share one order id, so a single AssignData is expected, holding both rows
            // as items.
            var assign = rows.ToAssignData(new Dictionary<double, ProcessTech>()).Single();

            // OldFactoryId comes from FacotryId (5) and UseFactoryId from AppointFactoryId (7).
            Assert.Equal(((double?)5d, (double?)7d, promise, 2), (assign.OldFactoryId, assign.UseFactoryId, assign.PromiseDelivery, assign.AssignItemDatas.Count));
        }

        [Fact]
        public void A_merged_order_group_that_got_no_factory_hands_its_error_to_each_order()
        {
            var merged = new AssignData { OrderGroup = "G" + _key };
            merged.SetErrorMessage("未找到可用资源组");
            var orders = new List<AssignData> { new AssignData { OrderGroup = "G" + _key }, new AssignData { OrderGroup = "G" + _key } };

            var split = merged.SplitPlanOrderGroup(new Dictionary<string, List<AssignData>> { { "G" + _key, orders } });

            // Each order of the group carries the merged group's error and no assigned factory.
            Assert.All(split, p => Assert.Equal(("未找到可用资源组", (double?)null), (p.ErrorMessage, p.AssignFactoryId)));
        }
    }
}
