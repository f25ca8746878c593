/*
 * Tests the supplier-portal notice and the mixed-label import. Table migration runs once per test
 * process through a static Lazy, while each test instance sets a fixed principal that is not
 * restored afterwards. The first test saves a notice as Asn, reopens the same row as PtAsn and
 * adds a detail line. The second test feeds a two-row DataTable to the import controller and reads
 * the message each row receives.
 */
using System;
using System.Data;
using System.Linq;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Portal.Labels;
using CYVIVO.WMS.Portal.Receipt;
using CYVIVO.WMS.Receipt;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 010 供应商门户的收货通知单：供应商在已有的通知单上新增明细行
    /// </summary>
    [Collection("DataTests")]
    public class PtAsnTests
    {
        /// <summary>
        /// The Lazy makes the migration of part tables and all mapped entity types run only on the
        /// first instance that reads Value.
        /// </summary>
        private static readonly Lazy<bool> _tables = new Lazy<bool>(() =>
        {
            PartTables.Migrate();
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes());
            return true;
        });

        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);

        public PtAsnTests()
        {
            // Discarding Value only forces the Lazy to run; the returned true is not used.
            _ = _tables.Value;
            // Sets the principal for the test; the previous one is not saved or put back.
            AppRuntime.Principal = new DataPortalPrincipal(1, 1, "tester");
        }

        [Fact]
        public void A_supplier_adds_a_line_to_a_portal_notice()
        {
            var unit = new Unit { Code = "U" + _key, Name = "U" + _key, Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "I" + _key, Name = "I" + _key, UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            var supplier = new CYVIVO.CSM.Suppliers.Supplier { Code = "V" + _key, Name = "V" + _key };
            RF.Save(supplier);
            // The notice is saved with PrepareState Save and no lines; lines are added through
            // PtAsn below.
            var asn = new Asn { No = "PT" + _key, SupplierId = supplier.Id, PrepareState = GoodsPrepareState.Save };
            RF.Save(asn);

            // Loads the same row Id through the PtAsn type.
            var notice = RF.GetById<PtAsn>(asn.Id);
            notice.AsnDetailList.Add(new PtAsnDetail { LineNo = "1", ItemId = item.Id, Lot = "LotDefault", ExpectQty = 5, ItemPackQty = 1 });
            RF.Save(notice);

            // Assert.Single also checks that exactly one line was stored.
            var line = Assert.Single(RF.GetById<PtAsn>(asn.Id).AsnDetailList);
            Assert.Equal(item.Id, line.ItemId);
            Assert.Equal(5m, line.ExpectQty);
        }

        [Fact]
        public void With_mixing_disabled_every_child_of_a_parent_is_compared_with_it()
        {
            // Package rule for item 1 with a single master-unit detail. Every label below refers
            // to it.
            var rule = new ItemPackageRule { ItemId = 1, Code = "R" + _key, Name = "默认", IsDefault = true };
            RF.Save(rule);
            RF.Save(new ItemPackageRuleDetail { ItemPackageRuleId = rule.Id, IsMasterUnit = true, PackageUnitId = 31, Qty = 1 });
            // Three labels: parent P and child C1 share lot L1, and child C2 has lot L2.
            foreach (var (no, lot) in new[] { ("P", "L1"), ("C1", "L1"), ("C2", "L2") })
            {
                var label = new PackingLabelEx { No = no + _key, ItemId = 1, Qty = 1, Lot = lot + _key, ItemPackageRuleId = rule.Id, PackingTypeId = 31 };
                RF.Save(label);
                // Id is known only after the first save, so RootId is set to it and the label is
                // saved a second time.
                label.RootId = label.Id;
                RF.Save(label);
            }
            var table = new DataTable();
            table.Columns.Add("上级条码");
            table.Columns.Add("条码");
            // Both rows name the same parent, so C2 comes after C1 under P.
            table.Rows.Add("P" + _key, "C1" + _key);
            table.Rows.Add("P" + _key, "C2" + _key);

            AppRuntime.Service.Resolve<ImportController>().ProcessImportData(table, typeof(PtMixLabelImportHandle));

            // Row 0 (C1, same lot as P) must get no mixing message. Row 1 (C2, different lot) must
            // get one. This shows the second child is also checked against the parent.
            Assert.DoesNotContain("不允许混包", table.Rows[0][ImportDataHandle.MessageColumnName].ToString());
            Assert.Contains("不允许混包", table.Rows[1][ImportDataHandle.MessageColumnName].ToString());
        }
    }
}
