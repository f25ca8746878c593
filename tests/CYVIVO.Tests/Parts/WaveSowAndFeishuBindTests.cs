/*
 * Covers wave sowing and the Feishu bind table. An assign lookup must match its id exactly.
 * Container validation must return the wave bound to the given sow station. A sow detail already
 * cancelled cannot be cancelled again, and its quantities are rolled back only once. The wave
 * solver must choose the orders that share the most items. Saving binds for one sync config must
 * not overwrite another config's bind for the same primary key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.FeiShu.Trancefer.Dto;
using CYVIVO.FeiShu.Trancefer.Trancefers;
using CYVIVO.Packages;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.Interfaces;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 053 的波次播种与 056 的飞书绑定：分配行号按全等查找（"D1" 不取到 "D10"）；验证容器只取该播种工位波次的播种池；已取消的播种明细不能再次取消，
    /// 数量不被重复扣减；波次求解选出共有物料最多的订单；写入一个配置的绑定不改动另一配置对同一主键的绑定
    /// </summary>
    [Collection("DataTests")]
    public class WaveSowAndFeishuBindTests
    {
        /// <summary>
        /// A random key suffixes codes so rows from other runs are not picked up.
        /// </summary>
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);

        public WaveSowAndFeishuBindTests()
        {
            PartTables.Migrate(typeof(WavePlan), typeof(WavePlanDetail), typeof(WavePlanAssign), typeof(WaveShippingOrderDetail),
                typeof(SowPool), typeof(SowDetail), typeof(ItemStockData), typeof(ShippingOrder), typeof(ShippingOrderDetail),
                typeof(ItemPackageRule), typeof(ItemPackageRuleDetail), typeof(SmomFeishuBind), typeof(SowStation));
        }

        [Fact]
        public void Assign_lookup_of_D1_in_a_plan_that_also_has_D10_returns_D1()
        {
            var wave = new WavePlan { Code = "WV-" + _key, WaveState = WaveState.Created };
            // "D10" is saved before "D1", so a lookup by prefix or by containment would reach
            // "D10" first.
            wave.WavePlanAssignList.Add(new WavePlanAssign { AssignId = "D10" });
            wave.WavePlanAssignList.Add(new WavePlanAssign { AssignId = "D1" });
            RF.Save(wave);

            var assign = AppRuntime.Service.Resolve<WavePlanController>().GetWavePlanAssignByAssignId(wave.Id, "D1");

            Assert.Equal("D1", assign?.AssignId);
        }

        [Fact]
        public void Validating_a_sow_station_code_returns_the_wave_bound_to_that_station()
        {
            var station = new SowStation { Code = "SS-" + _key, Name = "SS-" + _key };
            // A second station with its own wave and sow pool gives the validation a wrong
            // candidate that it must skip.
            var other = new SowStation { Code = "SO-" + _key, Name = "SO-" + _key };
            RF.Save(station);
            RF.Save(other);
            var wave = new WavePlan { Code = "WV-" + _key, WaveState = WaveState.PartSowing, SowStationId = station.Id };
            var otherWave = new WavePlan { Code = "WO-" + _key, WaveState = WaveState.PartSowing, SowStationId = other.Id };
            RF.Save(wave);
            RF.Save(otherWave);
            RF.Save(new SowPool { LineNo = "1", WavePlanCode = wave.Code, ItemId = 1, AvailableSowQty = 5 });
            RF.Save(new SowPool { LineNo = "1", WavePlanCode = otherWave.Code, ItemId = 1, AvailableSowQty = 5 });

            // The station's code is passed, and the wave bound to that station must come back, not
            // the other wave.
            Assert.Equal(wave.Code, AppRuntime.Service.Resolve<WaveController>().ValidateContainerCode(station.Code));
        }

        [Fact]
        public void Cancelling_a_cancelled_sow_detail_again_is_refused_and_leaves_quantities_alone()
        {
            var wave = new WavePlan { Code = "WV-" + _key, WaveState = WaveState.PartSowing };
            // The setup starts with 3 of 10 sown. The pool, the wave line and the shipping-order
            // line all record a sown quantity of 3.
            wave.WavePlanDetailList.Add(new WavePlanDetail { LineNo = "1", ItemId = 1, Qty = 10, SowQty = 3 });
            wave.WaveShippingOrderDetailList.Add(new WaveShippingOrderDetail { LineNo = "1", SowQty = 3, UnSowQty = 7 });
            RF.Save(wave);
            var pool = new SowPool { LineNo = "1", WavePlanCode = wave.Code, ItemId = 1, AvailableSowQty = 10, SowQty = 3, UnSowQty = 7 };
            RF.Save(pool);
            var detail = new SowDetail
            {
                LineNo = "1", WavePlanCode = wave.Code, ItemId = 1, SowQty = 3, State = SowDetailState.Normal, SowPoolId = pool.Id,
                WavePlanDetailId = wave.WavePlanDetailList.Single().Id, WaveShippingOrderDetailId = wave.WaveShippingOrderDetailList.Single().Id
            };
            RF.Save(detail);
            var ctl = AppRuntime.Service.Resolve<WavePlanExtController>();
            // The first cancel is expected to succeed and roll the 3 back.
            ctl.CancelSowDetailData(new List<double> { detail.Id });

            // The detail is now cancelled, so a second cancel must throw a validation error.
            Assert.Throws<ValidationException>(() => ctl.CancelSowDetailData(new List<double> { detail.Id }));

            var reloaded = RF.GetById<SowPool>(pool.Id);
            // A single rollback gives sown 3 → 0 and unsown 7 → 10. A second deduction would show
            // -3 and 13.
            Assert.Equal((0m, 10m), (reloaded.SowQty, reloaded.UnSowQty));
            Assert.Equal(0m, RF.GetById<WaveShippingOrderDetail>(detail.WaveShippingOrderDetailId).SowQty);
        }

        [Fact]
        public void Wave_solving_picks_the_two_orders_that_share_the_most_items()
        {
            // A 与 B 共有两种物料，其余任两张订单至多共有一种
            var itemSets = new[] { new[] { 1, 2 }, new[] { 1, 2 }, new[] { 3, 4, 5 }, new[] { 6, 7, 8 }, new[] { 3, 6 }, new[] { 4, 7 }, new[] { 5, 8 } };
            var orders = new List<ShippingOrder>();
            for (var i = 0; i < itemSets.Length; i++)
            {
                var so = new ShippingOrder { No = "SO" + i + "-" + _key };
                foreach (var itemId in itemSets[i])
                    so.ShippingOrderDetailList.Add(new ShippingOrderDetail { LineNo = itemId.ToString(), ItemId = itemId, ExpectQty = 2 });
                RF.Save(so);
                orders.Add(so);
            }
            // Two orders per wave with no redundancy, so exactly two order ids are expected.
            var limit = new HandWavePlan { WaveStandardOrderNum = 2, Redundancy = 0 };

            var ids = AppRuntime.Service.Resolve<WavePlanSolverController>().WavePlanSolvers<HandWavePlan>(limit, orders);

            // Orders 0 and 1 share items 1 and 2. Sorting both sides ignores the order of the ids
            // returned.
            Assert.Equal(new[] { orders[0].Id, orders[1].Id }.OrderBy(x => x), ids.OrderBy(x => x));
        }

        [Fact]
        public void Binding_a_record_for_one_config_keeps_the_link_of_another_config_with_the_same_key()
        {
            // A random key in 100000000..999999998 makes it unlikely that binds from other runs
            // share the primary key.
            var key = (double)new Random().Next(100000000, 999999999);
            // An existing bind under config 1 and bind type "A-…" for the same key, which the
            // insert below must leave alone.
            RF.Save(new SmomFeishuBind { PrimaryKey = key, RecordId = "recA-" + _key, BindType = "A-" + _key, SyncConfigId = 1 });
            var ctl = AppRuntime.Service.Resolve<SmomFeishuBindController>();

            // Inserts a record for the same key under config 2 and bind type "B-…".
            ctl.InsertSmomFeishuBind(new List<BatchInsertResDto.FeishuCreateRecordInfo>
            {
                new BatchInsertResDto.FeishuCreateRecordInfo { Fields = new BatchInsertResDto.FeishuRecordFields { ID = key }, RecordId = "recB-" + _key }
            }, 2, "B-" + _key);

            // Each bind type must return only its own record id. Config A keeps recA, and config B
            // gets recB.
            Assert.Equal(new[] { "recA-" + _key }, ctl.GetFeishuData(new List<double> { key }, "A-" + _key).Select(b => b.RecordId));
            Assert.Equal(new[] { "recB-" + _key }, ctl.GetFeishuData(new List<double> { key }, "B-" + _key).Select(b => b.RecordId));
        }
    }
}
