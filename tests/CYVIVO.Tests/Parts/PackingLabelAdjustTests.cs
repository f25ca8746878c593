/*
 * Checks that auditing a label-reuse bill turns each detail serial into a label. The label's
 * quantity and packing type come from the master-unit line of the item's default package rule, and
 * the bill must end as finished. A random eight-character tag keeps the rule code, bill number and
 * serial distinct between runs, since tables are migrated but not emptied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Packages;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 032 的标签重用单审核：按物料默认包装规则的主单位明细生成新标签，单据完工
    /// </summary>
    [Collection("DataTests")]
    public class PackingLabelAdjustTests
    {
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public PackingLabelAdjustTests()
        {
            PartTables.Migrate(typeof(PackingLabelAdjust), typeof(PackingLabelAdjustDetail), typeof(ItemPackageRule), typeof(ItemPackageRuleDetail),
                typeof(PackingLabelEx), typeof(PackingLabelSn), typeof(PackingLabelLog));
        }

        [Fact]
        public void Auditing_a_bill_creates_its_labels_with_the_master_unit_of_the_default_rule()
        {
            // The clock-derived id stays below 1,000,000,000 and is unlikely to meet rules left by
            // earlier runs; for example, ticks 638000000123456789 give 123456789.
            var itemId = (double)(DateTime.Now.Ticks % 1000000000);
            var rule = new ItemPackageRule { ItemId = itemId, Code = "R" + _tag, Name = "默认", IsDefault = true };
            RF.Save(rule);
            RF.Save(new ItemPackageRuleDetail { ItemPackageRuleId = rule.Id, IsMasterUnit = true, PackageUnitId = 31, Qty = 12 });
            var bill = new PackingLabelAdjust { No = "PA" + _tag, ItemId = itemId, BillState = PackLabelAdjustState.Created };
            bill.PackingLabelAdjustDetailList.Add(new PackingLabelAdjustDetail { Sn = "SN" + _tag, ItemId = itemId });
            RF.Save(bill);

            AppRuntime.Service.Resolve<PackingLabelAdjustController>().AduitPackLabelAdjusts(new List<double> { bill.Id });

            var label = RF.Query<PackingLabelEx>().Where(p => p.No == "SN" + _tag).ToList().Single();
            // The expected 12 and 31 are the master-unit detail's Qty and PackageUnitId, compared
            // together as one tuple.
            Assert.Equal((12m, (double?)31), (label.Qty, label.PackingTypeId));
            Assert.Equal(PackLabelAdjustState.Finished, RF.GetById<PackingLabelAdjust>(bill.Id).BillState);
        }
    }
}
