/*
 * Covers two wave-plan cases. First, adding a shipping-order line to a wave that already holds
 * lines "1" to "10" must number the new line "11", showing the highest line number is taken
 * numerically. Second, a sow station bound to a wave with no grid numbers submitted gets bind data
 * that gives each of the wave's orders a grid number in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.Interfaces;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 053 的波次计划：已有十行明细的波次加入发运单，新明细行号接在最大行号之后；
    /// 播种工位已绑定波次但未提交格号时，绑定数据按顺序给出格号
    /// </summary>
    [Collection("DataTests")]
    public class WavePlanTests
    {
        /// <summary>
        /// A random key keeps the order, wave and station codes unique across runs.
        /// </summary>
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);

        public WavePlanTests()
        {
            PartTables.Migrate(typeof(WavePlan), typeof(WavePlanDetail), typeof(WaveShippingOrder), typeof(WaveShippingOrderDetail),
                typeof(ShippingOrder), typeof(ShippingOrderDetail), typeof(SowStation), typeof(SowResources));
        }

        [Fact]
        public void Adding_an_order_to_a_wave_with_ten_lines_numbers_the_new_line_eleven()
        {
            var so = new ShippingOrder { No = "SO-" + _key };
            so.ShippingOrderDetailList.Add(new ShippingOrderDetail { LineNo = "1", ItemId = 99, ExpectQty = 5 });
            RF.Save(so);
            var wave = new WavePlan { Code = "WV-" + _key, WaveState = WaveState.Created, TurnOverRuleId = 1, AssignRuleId = 1 };
            // Line numbers are strings. Compared as text, "9" would be the largest, and the next
            // line would be "10". Only a numeric maximum of 10 leads to "11".
            for (var i = 1; i <= 10; i++)
                wave.WavePlanDetailList.Add(new WavePlanDetail { LineNo = i.ToString(), ItemId = i, Qty = 1 });
            RF.Save(wave);

            AppRuntime.Service.Resolve<WavePlanController>().SaveShippingAndDetail(new List<double> { so.ShippingOrderDetailList.Single().Id }, wave.Id);

            var added = RF.GetById<WavePlan>(wave.Id).WavePlanDetailList.Single(d => d.ItemId == 99);
            // The new wave line takes the shipping line's expected quantity, 5, as its quantity.
            Assert.Equal(("11", 5m), (added.LineNo, added.Qty));
        }

        [Fact]
        public void Bind_data_of_a_station_bound_without_grid_numbers_numbers_the_orders()
        {
            var so = new ShippingOrder { No = "SO-" + _key };
            so.ShippingOrderDetailList.Add(new ShippingOrderDetail { LineNo = "1", ItemId = 1, ExpectQty = 3 });
            RF.Save(so);
            var so2 = new ShippingOrder { No = "SO2-" + _key };
            so2.ShippingOrderDetailList.Add(new ShippingOrderDetail { LineNo = "1", ItemId = 2, ExpectQty = 4 });
            RF.Save(so2);
            var wave = new WavePlan { Code = "WV-" + _key, WaveState = WaveState.Created };
            wave.WaveShippingOrderList.Add(new WaveShippingOrder { ShippingOrderId = so.Id });
            wave.WaveShippingOrderList.Add(new WaveShippingOrder { ShippingOrderId = so2.Id });
            RF.Save(wave);
            // The station is bound by holding the wave's code, but no grid numbers have been saved
            // for it.
            var station = new SowStation { Code = "SS-" + _key, Name = "SS-" + _key, WavePlanCode = wave.Code };
            RF.Save(station);

            var binds = AppRuntime.Service.Resolve<WaveController>().FixedCheckBind(wave.Code, station.Code);

            // With two orders in the wave, grid numbers 1 and 2 are expected, one per order. Both
            // sides are sorted because the order of the bind rows is not checked.
            Assert.Equal(new[] { 1, 2 }, binds.Select(b => b.GridNo).OrderBy(g => g));
            Assert.Equal(new[] { so.No, so2.No }.OrderBy(n => n), binds.Select(b => b.ShippingOrderNo).OrderBy(n => n));
        }
    }
}
