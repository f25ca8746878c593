/*
 * Drives NewWipPackingController.PackingCollect to pack the two item labels of one work order into
 * a single outer box. The work order's package rule has a one-piece master level and a two-piece
 * box level tied to a number rule. The packing data runs in manual mode with pre-printed package
 * numbers held in a queue. The first collect returns the relation, whose id is then fed back as
 * the outer relation, and the second collect fills the box. After the second collect, the box must
 * carry the queued number and hold both labels, and a repeat collect must be refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.PackingPrints;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WIP.Packings;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages.Packages;
using CYVIVO.Packages.Packings.Enums;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 095 的新包装采集：产品标签逐个装入外层包装，满箱时取扫入的预打印包装号；已装箱的标签不能再装
    /// </summary>
    [Collection("DataTests")]
    public class WipPackingTests
    {
        public WipPackingTests()
        {
            // Besides the packing tables, the work order tables and NumberRule are migrated
            // because the rule details and the box level refer to them.
            PartTables.Migrate(typeof(WorkOrder), typeof(WorkOrderMove), typeof(WorkOrderPackageRuleDetail), typeof(WorkOrderRoutingProcess),
                typeof(WorkOrderProcessPackingUnit), typeof(PackingUnit), typeof(PackingRelation), typeof(BatchPackingRelation), typeof(PackingBarcode), typeof(ItemLabel), typeof(CYVIVO.Common.NumberRules.NumberRule));
        }

        /// <summary>
        /// The prefix is followed by eight hex characters of a new Guid, so codes stay unique
        /// across tests that share one database.
        /// </summary>
        private static string NewNo(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        [Fact]
        public void Labels_fill_an_outer_box_that_takes_the_scanned_package_no_when_full_and_a_packed_label_is_refused()
        {
            var wo = new CYVIVO.Core.WorkOrders.WorkOrder { No = NewNo("WO-"), PlanQty = 2, OrderQty = 2 };
            RF.Save(wo);
            var pcs = new PackingUnit { Code = NewNo("PCS"), Name = NewNo("个"), IsMasterUnit = true };
            var box = new PackingUnit { Code = NewNo("BOX"), Name = NewNo("箱") };
            RF.Save(pcs);
            RF.Save(box);
            // Master level: one piece per unit, with LevelQty 1.
            RF.Save(new WorkOrderPackageRuleDetail { WorkOrderId = wo.Id, PackageUnitId = pcs.Id, Qty = 1, LevelQty = 1 });
            var rule = new CYVIVO.Common.NumberRules.NumberRule { Code = NewNo("NR"), Name = NewNo("箱号") };
            RF.Save(rule);
            // Box level: LevelQty 2 means two labels fill a box, which matches the two labels
            // saved below and the PlanQty of 2.
            RF.Save(new WorkOrderPackageRuleDetail { WorkOrderId = wo.Id, PackageUnitId = box.Id, Qty = 2, LevelQty = 2, NumberRuleId = rule.Id });
            var labels = new[] { NewNo("L-"), NewNo("L-") };
            // Each label has Qty 1, so two collects add up to the box's PackedQty of 2.
            foreach (var label in labels) RF.Save(new ItemLabel { Label = label, WorkOrderId = wo.Id, Qty = 1 });
            var workcell = new Workcell { ProcessId = 1, StationId = 2, ResourceId = 3 };
            var boxNo = NewNo("BOX-");
            // The queue holds exactly one pre-scanned package number, and the test expects it to
            // be used once the box reaches two labels.
            var data = new PackingData { PackingMode = AutoDoPackingMode.Manual, PrintMode = PrintMode.InAdvance, ScannedPackageNos = new Queue<string>(new[] { boxNo }) };
            var ctl = AppRuntime.Service.Resolve<NewWipPackingController>();

            // After one label the box is not full, so the relation is read back and must still
            // have no PackageNo.
            var relation = ctl.PackingCollect(labels[0], new CollectData { PackingData = data }, workcell, false);
            Assert.Null(RF.GetById<PackingRelation>(relation.Id).PackageNo);
            // Pointing the next collect at the relation returned by the first one is what lets
            // both labels end up in the same box.
            data.OuterPackingRelationId = relation.Id;
            ctl.PackingCollect(labels[1], new CollectData { PackingData = data }, workcell, false);

            // The relation is re-read rather than taken from a return value, so the package
            // number, quantity and finish flag must all have been saved.
            var full = RF.GetById<PackingRelation>(relation.Id);
            Assert.Equal(boxNo, full.PackageNo);
            Assert.Equal(2, full.PackedQty);
            Assert.True(full.IsProcessFinish);
            // Every label row must now carry the box relation's id in RelationId.
            Assert.All(labels, l => Assert.Equal(relation.Id, DB.Query<ItemLabel>().Where(p => p.Label == l).FirstOrDefault().RelationId));
            // labels[0] is already packed, so collecting it again into the full box must throw a
            // ValidationException.
            Assert.Throws<ValidationException>(() => ctl.PackingCollect(labels[0], new CollectData { PackingData = data }, workcell, false));
        }
    }
}
