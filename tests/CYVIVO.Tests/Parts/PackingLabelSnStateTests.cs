/*
 * Checks that the serial location lookup filters by the requested states. One label and serial is
 * made in storage and one shipped, both for item 1 in warehouse 7. Asking for in-storage only must
 * return just the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 032 序列号位置查询（PackingLabelSnService，出库、移库、调整扫描时调用）：给出状态时只返回这些状态的序列号
    /// </summary>
    [Collection("DataTests")]
    public class PackingLabelSnStateTests
    {
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public PackingLabelSnStateTests()
        {
            PartTables.Migrate(typeof(PackingLabelEx), typeof(PackingLabelSn));
        }

        [Fact]
        public void Serial_locations_asked_for_in_storage_leave_out_a_shipped_serial()
        {
            var nos = new List<string>();
            foreach (var state in new[] { SNState.InStorage, SNState.OutStorage })
            {
                // The state's numeric value goes into the label number, so the two labels differ
                // within one run, and the same number doubles as the serial.
                var label = new PackingLabelEx { No = "L" + (int)state + "-" + _tag, ItemId = 1, Qty = 2 };
                RF.Save(label);
                RF.Save(new PackingLabelSn { Sn = label.No, PackingLabelId = label.Id, ItemId = 1, SNState = state, Qty = 2, WarehouseId = 7 });
                nos.Add(label.No);
            }

            var found = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(nos, new List<SNState> { SNState.InStorage });

            // nos[0] is the in-storage serial because the loop handles InStorage first.
            Assert.Equal(nos[0], Assert.Single(found).Sn);
        }
    }
}
