/*
 * Tests receipt splitting and label generation against the shared test database. A static lazy
 * value migrates the tables once per process, and each test instance gets a fresh 8-character key
 * and a test principal. Each test saves its own entities with codes that carry that key, so rows
 * left over from earlier runs cannot collide. The tests then call the label and receipt
 * controllers and read the rows back to check the recomputed quantities, the generated labels, the
 * deleted box and the written-back box label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common;
using CYVIVO.Packages;
using CYVIVO.Packages.Packages;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Receipt.Labels;
using CYVIVO.WMS.Receipt.Labels.ViewModels;
using CYVIVO.WMS.Receipt.LabelSplits;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 046 的收货与标签：分卷明细改尺寸或删除后重算拆分数与主表剩余数；按明细批量生成的标签数量合计为预计数；清空空箱时删除箱标签
    /// </summary>
    [Collection("DataTests")]
    public class ReceiptLabelTests
    {
        /// <summary>
        /// Static and lazy, so the part tables and all mapped entity tables are migrated once per
        /// process, even though xUnit builds a new instance for every test; Lazy&lt;T&gt;'s default
        /// mode lets only one thread run the factory.
        /// </summary>
        private static readonly Lazy<bool> _tables = new Lazy<bool>(() =>
        {
            PartTables.Migrate();
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes());
            return true;
        });

        /// <summary>
        /// First 8 hex characters of a new GUID, appended to every code and number this instance
        /// saves so that repeated runs against the same database do not clash on codes.
        /// </summary>
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);

        public ReceiptLabelTests()
        {
            // Reading Value runs the migration before any test body touches the tables.
            _ = _tables.Value;
            AppRuntime.Principal = new DataPortalPrincipal(1, 1, "tester");
        }

        [Fact]
        public void Editing_or_deleting_a_split_line_recomputes_its_quantity_and_the_remaining_quantity()
        {
            // The split starts with 100 left of 100, so every later LeaveQty change comes from the
            // saved detail rows.
            var split = new LabelSplit { Qty = 100, LeaveQty = 100, ActualWidth = 2, LabelSplitState = LabelSplitState.Save };
            RF.Save(split);
            var detail = new LabelSplitDetail { LabelSplitId = split.Id, SplitLong = 10, SplitWidth = 2, NewProjectNo = "*" };
            RF.Save(detail);
            // Saving a 10-long, 2-wide detail takes 2 x 10 = 20 off the split: 100 - 20 = 80.
            Assert.Equal(80m, RF.GetById<LabelSplit>(split.Id).LeaveQty);

            // 卷长 10 -> 20：拆分数 2x20=40，剩余 60
            detail = RF.GetById<LabelSplitDetail>(detail.Id);
            // The detail is re-read first so the change is saved against the stored row, not the
            // instance saved above.
            detail.SplitLong = 20;
            RF.Save(detail);
            // Both values are read back from the database, so the assertion covers the stored
            // split quantity of the detail and the stored remainder of its parent.
            Assert.Equal((40m, 60m), (RF.GetById<LabelSplitDetail>(detail.Id).SplitQty, RF.GetById<LabelSplit>(split.Id).LeaveQty));

            // 删除明细：剩余数回到标签数量
            detail.PersistenceStatus = PersistenceStatus.Deleted;
            // Saving with status Deleted removes the row; the parent's remainder is then
            // recomputed with no details left.
            RF.Save(detail);
            Assert.Equal(100m, RF.GetById<LabelSplit>(split.Id).LeaveQty);
        }

        [Fact]
        public void Batch_labels_for_a_line_cover_its_expected_quantity_once()
        {
            // 编码规则的算法按应用模块所在的程序集查找（未启动服务端时临时给出）
            var previous = AppRuntime.App;
            // An application with the WCS module is set only when none exists, and the finally
            // block restores the previous value, which may be null.
            if (previous == null) AppRuntime.App = new RepositoryMapping.TestApp { Modules = { new CYVIVO.WCS.Module() } };
            try { MakeBatchLabels(); }
            finally { AppRuntime.App = previous; }
        }

        private void MakeBatchLabels()
        {
            // Creates a number rule whose id is linked to the package rule detail below, so the
            // generated labels can be numbered.
            var numbers = AppRuntime.Service.Resolve<NumberRuleExtController>().CreateFormNoNumberRule("LB" + _key, "LB" + _key, 4);
            var pcs = new PackingUnit { Code = "PCS" + _key, Name = "PCS" + _key, IsMasterUnit = true };
            RF.Save(pcs);
            var rule = new ItemPackageRule { Code = "R" + _key, Name = "R" + _key, ItemId = 1, IsDefault = true };
            // Master-unit detail with Qty 4 per package; together with ExpectQty 10 on the line,
            // it fixes the split into packages.
            var ruleDtl = new ItemPackageRuleDetail { PackageUnitId = pcs.Id, Qty = 4, LevelQty = 4, IsMasterUnit = true, NumberRuleId = numbers.Id };
            rule.ItemPackageRuleDetailList.Add(ruleDtl);
            RF.Save(rule);
            var asn = new Asn { No = "LB" + _key, AsnState = AsnState.Audit };
            // ExpectQty 10 with ItemPackQty 4 does not divide evenly, so the last label must carry
            // the remainder.
            var dtl = new AsnDetail { LineNo = "1", ItemId = 1, Lot = "LotDefault", ExpectQty = 10, ItemPackQty = 4, ItemPackageRuleId = rule.Id, ItemPackageRuleDetailId = ruleDtl.Id };
            asn.AsnDetailList.Add(dtl);
            RF.Save(asn);

            // Ids are passed as doubles; only this one detail is given, so every label found below
            // belongs to it.
            AppRuntime.Service.Resolve<LabelController>().DetailBatchGenerationLabel(new BatchPrintViewModel(), new List<double> { dtl.Id });

            // 预计 10、每包 4：4、4、2 三张
            var qtys = RF.Query<PackingLabelEx>().Where(p => p.AsnNo == asn.No).ToList().Select(p => p.Qty).OrderByDescending(q => q);
            // Sorting descending makes the check independent of the order of generation; three
            // labels summing to 10 show the expected quantity is covered once, with no duplicate
            // label.
            Assert.Equal(new[] { 4m, 4m, 2m }, qtys.ToArray());
        }

        [Fact]
        public void Clearing_an_empty_box_deletes_the_box()
        {
            var box = new PackingUnit { Code = "BOX" + _key, Name = "BOX" + _key };
            RF.Save(box);
            // A box label with Qty 0, the empty case that clearing is expected to delete.
            var label = new PackingLabelEx { No = "BOX" + _key, PackingTypeId = box.Id, Qty = 0 };
            // The id is generated before saving so RootId can point at the label itself, making it
            // its own root.
            label.GenerateId();
            label.RootId = label.Id;
            RF.Save(label);

            AppRuntime.Service.Resolve<LabelController>().LabelDeleteAllBox(new List<double> { label.Id });

            // GetById returning null shows the label row itself was deleted, not merely emptied.
            Assert.Null(RF.GetById<PackingLabelEx>(label.Id));
        }

        [Fact]
        public void A_collected_top_package_is_written_back_to_its_stored_label()
        {
            var unit = new PackingUnit { Code = "PK" + _key, Name = "PK" + _key, IsMasterUnit = true };
            RF.Save(unit);
            var rule = new ItemPackageRule { Code = "R" + _key, Name = "R" + _key, ItemId = 1, IsDefault = true };
            rule.ItemPackageRuleDetailList.Add(new ItemPackageRuleDetail { PackageUnitId = unit.Id, Qty = 1, LevelQty = 1, IsMasterUnit = true });
            RF.Save(rule);
            var asn = new Asn { No = "PK" + _key, AsnState = AsnState.Audit };
            var dtl = new AsnDetail { LineNo = "1", ItemId = 1, Lot = "LotDefault", ExpectQty = 5, ItemPackQty = 1, ItemPackageRuleId = rule.Id };
            asn.AsnDetailList.Add(dtl);
            RF.Save(asn);
            // The box label starts with Qty 0 and no SourceId, so both asserted values can only
            // come from the write-back.
            var box = new PackingLabelEx { No = "BX" + _key, PackingTypeId = unit.Id, Qty = 0 };
            RF.Save(box);

            // 已采集过的顶层箱：按关系写回它原有的标签
            AppRuntime.Service.Resolve<AsnController>().UpdatePcbPackingLabel(RF.GetById<AsnDetail>(dtl.Id),
                new List<CYVIVO.WMS.Labels.LabelCollectData> { new CYVIVO.WMS.Labels.LabelCollectData { Id = box.Id, No = box.No } },
                new List<PackingRelation> { new PackingRelation { PackageNo = box.No, PackageUnitId = unit.Id, ItemQty = 5 } }, new List<CYVIVO.Packages.ItemLabels.ItemLabel>());

            // Expected: Qty 5 comes from the relation's ItemQty, and SourceId is the ASN detail
            // id; the double? cast makes the tuple types match the nullable SourceId.
            var stored = RF.GetById<PackingLabelEx>(box.Id);
            Assert.Equal((5m, (double?)dtl.Id), (stored.Qty, stored.SourceId));
        }
    }
}
