/*
 * Checks the inventory allocation bill against a real database. The constructor points the
 * "master" connection at the database named by CYVIVO_TEST_DB, or a local default, then drops and
 * recreates the tables, so every test starts from empty tables. The first test saves a unit, an
 * item, two warehouses and one location in each. It then saves bills built by a local helper,
 * expecting validation to reject a zero quantity and a source location outside the source
 * warehouse, and to accept a valid line. The second test checks how UpdateAllotReqDtlData spreads
 * one requirement's allotted and cancelled quantities over its require detail rows.
 */
using System;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.WMS.INV.Allocate;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 027 的库存调拨单保存时经它自己的验证规则（InvAllocatValidateRule，由平台按类型找到）检查明细：调拨数须大于 0，来源库位须在表头来源仓库下
    /// </summary>
    [Collection("DataTests")]
    public class InventoryAllocateTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this drop-and-migrate step runs before
        /// every test. That lets fixed codes such as A-001 and W1 be saved again without clashing
        /// with rows from an earlier test.
        /// </summary>
        public InventoryAllocateTests()
        {
            var cs = Environment.GetEnvironmentVariable("CYVIVO_TEST_DB");
            // A blank or missing variable falls back to a local server.
            if (string.IsNullOrWhiteSpace(cs)) cs = "Server=127.0.0.1;Port=3306;Database=cyvivo_test;User ID=cyvivo;Password=cyvivo";
            DbSetting.SetSetting("master", cs);
            // These types are what MigrateTables recreates after the drops.
            // InventoryAllocateRequireDetail is not among them, so the second test migrates it
            // itself.
            var types = new[] { typeof(Unit), typeof(Item), typeof(Warehouse), typeof(StorageLocation), typeof(InventoryAllocate), typeof(InventoryAllocateDetail), typeof(Requirement), typeof(InventoryAllocateSn) };
            using (var db = DbAccesserFactory.Create("master"))
                foreach (var table in new[] { "INV_ALLOCATE_SN", "INV_REQUIREMENT", "INV_ALLOCATE_DTL", "INV_ALLOCATE", "WH_LOCATION", "WH", "ITEM", "UNIT" })
                    db.ExecuteNonQuery("DROP TABLE IF EXISTS " + table);
            DbMigrationRunner.MigrateTables("master", types);
        }

        [Fact]
        public void An_allocation_line_needs_a_positive_quantity_and_a_source_location_in_the_source_warehouse()
        {
            var unit = new Unit { Code = "PCS", Name = "个", Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "A-001", Name = "草丝", UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            var from = new Warehouse { Code = "W1", Name = "原料仓" };
            var to = new Warehouse { Code = "W2", Name = "成品仓" };
            RF.Save(from);
            RF.Save(to);
            var fromLoc = new StorageLocation { Code = "W1-01", Name = "W1-01", WarehouseId = from.Id };
            var toLoc = new StorageLocation { Code = "W2-01", Name = "W2-01", WarehouseId = to.Id };
            RF.Save(fromLoc);
            RF.Save(toLoc);

            // Builds an unsaved bill from W1 to W2 with one line to W2-01. Only the quantity and
            // the source location vary. The bill number takes the first 8 hex digits of a new
            // Guid, so every call gets a fresh number.
            InventoryAllocate Bill(decimal qty, StorageLocation source)
            {
                var bill = new InventoryAllocate { No = "DB" + Guid.NewGuid().ToString("N").Substring(0, 8), SourceWHId = from.Id, TargetWHId = to.Id, TransDate = DateTime.Today };
                bill.InventoryAllocateDetailList.Add(new InventoryAllocateDetail { LineNo = "1", ItemId = item.Id, AssignQty = qty, SourceStorageLocationId = source.Id, TargetLocationId = toLoc.Id });
                return bill;
            }

            // A quantity of 0 must be refused with the "allocation quantity cannot be less than or
            // equal to 0" message.
            var zero = Assert.Throws<ValidationException>(() => RF.Save(Bill(0, fromLoc)));
            Assert.Contains("调拨数量不能小于等于0", zero.Message);
            // W2-01 belongs to the target warehouse W2, not to the header's source W1, so the
            // source-location rule fires even though the quantity 5 is valid.
            var elsewhere = Assert.Throws<ValidationException>(() => RF.Save(Bill(5, toLoc)));
            Assert.Contains("来源库位不是表头填写的来源仓库下的库位", elsewhere.Message);

            // Quantity 5 from W1-01 passes both rules. Reading the bill back by Id confirms that
            // its single line was stored with 5.
            var good = Bill(5, fromLoc);
            RF.Save(good);
            Assert.Equal(5, RF.GetById<InventoryAllocate>(good.Id).InventoryAllocateDetailList.Single().AssignQty);
        }

        [Fact]
        public void A_requirement_line_spreads_its_shipped_then_its_cancelled_quantity_over_its_require_details_once()
        {
            // The require-detail table is not in the constructor's list, so it is migrated here
            // before any detail is saved.
            PartTables.Migrate(typeof(InventoryAllocateRequireDetail));
            var unit = new Unit { Code = "PCS", Name = "个", Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "A-002", Name = "草丝", UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            var from = new Warehouse { Code = "W1", Name = "原料仓" };
            var to = new Warehouse { Code = "W2", Name = "成品仓" };
            RF.Save(from);
            RF.Save(to);
            var bill = new InventoryAllocate { No = "DB" + Guid.NewGuid().ToString("N").Substring(0, 8), SourceWHId = from.Id, TargetWHId = to.Id, TransDate = DateTime.Today };
            var req = new Requirement { LineNo = 10, ItemId = item.Id, RequireQty = 10, AllottedQty = 6, CancelQty = 4 };
            bill.RequirementList.Add(req);
            RF.Save(bill);
            // Saves a require detail on line "10" of the same bill and item, requiring the given
            // quantity.
            InventoryAllocateRequireDetail Detail(decimal qty)
            {
                var d = new InventoryAllocateRequireDetail { InventoryAllocateId = bill.Id, LineNo = "10", ItemId = item.Id, RequireQty = qty };
                RF.Save(d);
                return d;
            }
            var first = Detail(6);
            var second = Detail(8);

            // 需求行以 Id 选中：已分配 6 填满第一行，取消 4 落到第二行，已分配不再记第二次
            AppRuntime.Service.Resolve<InventoryAllocateController>().UpdateAllotReqDtlData(bill, new System.Collections.Generic.List<double> { req.Id });

            // Both rows are re-read so that the assertions see the stored values rather than the
            // in-memory objects.
            var d1 = RF.GetById<InventoryAllocateRequireDetail>(first.Id);
            var d2 = RF.GetById<InventoryAllocateRequireDetail>(second.Id);
            Assert.Equal((6m, 0m), (d1.ShippingQty, d1.CancelQty));
            Assert.Equal((0m, 4m), (d2.ShippingQty, d2.CancelQty));
        }
    }
}
