/*
 * Exercises delivery lines of inbound notices through the data layer and AsnService. It covers an
 * allocate notice's delivery lines and schedules, numbering and editing lines chosen from a
 * shipping detail, spreading a palletised quantity over delivery lines, and booking unqualified
 * quantity as failed. The constructor forces the shared lazy table migration and sets a fixed
 * principal before every test, so each test can save entities at once. Every test builds its own
 * unit, item and notice numbers from a random key, so repeated runs in the shared database don't
 * collide on codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.WMS.Receipt;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 046 的送货明细：调拨入库单保存送货行；按发运单明细新增、编辑送货行；组托数量分摊到送货行
    /// </summary>
    [Collection("DataTests")]
    public class AsnDeliveryDetailTests
    {
        /// <summary>
        /// Static and lazy so the migrations run at most once for the class, however many test
        /// instances xUnit creates; the bool value itself carries nothing.
        /// </summary>
        private static readonly Lazy<bool> _tables = new Lazy<bool>(() =>
        {
            PartTables.Migrate();
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes());
            return true;
        });

        /// <summary>
        /// Eight hex characters of a fresh GUID, different for each test instance, prefixed to
        /// every code and number the test creates.
        /// </summary>
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);

        public AsnDeliveryDetailTests()
        {
            // Reading Value is what triggers the migration; the discard only lets the expression
            // stand as a statement.
            _ = _tables.Value;
            AppRuntime.Principal = new DataPortalPrincipal(1, 1, "tester");
        }

        /// <summary>
        /// Creates a unit with precision 0 and a raw-material item on it, both coded from _key; a
        /// second call in the same test would reuse the same codes.
        /// </summary>
        private Item NewItem()
        {
            var unit = new Unit { Code = "U" + _key, Name = "U" + _key, Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "I" + _key, Name = "I" + _key, UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            return item;
        }

        [Fact]
        public void An_allocate_notice_keeps_its_delivery_lines()
        {
            var item = NewItem();
            var asn = new AllocateAsn { No = "AL" + _key, AsnState = AsnState.Save };
            asn.AsnDeliveryDetailList.Add(new AllocateAsnDeliveryDetail { LineNo = "1", ItemId = item.Id, ExpectQty = 5 });
            RF.Save(asn);

            // Assert.Single fails unless exactly one delivery line is under the notice, so the
            // line must be neither lost nor duplicated.
            var line = Assert.Single(RF.GetById<AllocateAsn>(asn.Id).AsnDeliveryDetailList);
            Assert.Equal((asn.Id, 5m), (line.AsnId, line.ExpectQty));
        }

        [Fact]
        public void An_allocate_notice_keeps_its_appointments_with_its_preparation_progress()
        {
            var asn = new AllocateAsn { No = "AP" + _key, AsnState = AsnState.Save, PrepareState = GoodsPrepareState.Audit };
            asn.AsnScheduleList.Add(new AllocateAsnSchedule { Driver = "D" + _key });
            RF.Save(asn);

            var schedule = Assert.Single(RF.GetById<AllocateAsn>(asn.Id).AsnScheduleList);
            // AsnId is a double?, so the notice's Id is cast to match; the schedule is expected to
            // carry the notice's Audit preparation state.
            Assert.Equal(((double?)asn.Id, GoodsPrepareState.Audit), (schedule.AsnId, schedule.AsnPrepareState));
        }

        [Fact]
        public void Delivery_lines_from_a_shipping_detail_are_numbered_after_the_highest_and_an_edit_may_lower_its_quantity()
        {
            var item = NewItem();
            var asn = new Asn { No = "SO" + _key, AsnState = AsnState.Save };
            // A random shipping-detail id in 100000..999998 keeps this test's ten lines apart from
            // other runs' lines.
            double soDetailId = new Random().Next(100000, 999999);
            // Ten lines of 8 each make an already-delivered total of 80 against the shipping
            // quantity of 85 used below.
            for (var i = 1; i <= 10; i++)
                asn.AsnDeliveryDetailList.Add(new AsnDeliveryDetail { LineNo = i.ToString(), ItemId = item.Id, PurchaseOrderDetailId = i, SoDetailId = soDetailId, ShippingOrderNo = "SO" + _key, ExpectQty = 8 });
            RF.Save(asn);
            var service = AppRuntime.Service.Resolve<AsnService>();
            Func<decimal, AsnDeliverySelectSoViewModel> model = qty => new AsnDeliverySelectSoViewModel { SoDetailId = soDetailId, SoNos = "SO" + _key, SoLineNo = "1", ItemId = item.Id, ShippingQty = 85, ExpectQty = qty };

            // 发运 85，已送 80：新增 5 为第 11 行（行号按数值接在 10 之后）
            service.SaveDeliveryDetailBySoDetail(asn.Id, new List<AsnDeliverySelectSoViewModel> { model(5) }, false, null);
            // The new line is the only one without PurchaseOrderDetailId; a text-order maximum
            // over "1".."10" would be "9", so "11" shows the numbering is numeric.
            Assert.Equal("11", RF.GetById<Asn>(asn.Id).AsnDeliveryDetailList.Single(p => p.PurchaseOrderDetailId == null).LineNo);

            // 编辑第 1 行 8 -> 7：本行自身的数量不计入已送
            service.SaveDeliveryDetailBySoDetail(asn.Id, new List<AsnDeliverySelectSoViewModel> { model(7) }, true, "1");
            Assert.Equal(7m, RF.GetById<Asn>(asn.Id).AsnDeliveryDetailList.Single(p => p.LineNo == "1").ExpectQty);
        }

        [Fact]
        public void Palletising_fills_the_first_delivery_line_and_saves_it_when_lines_remain()
        {
            var item = NewItem();
            var asn = new Asn { No = "GP" + _key, AsnState = AsnState.Save };
            // One receipt detail of 10 with pack quantity 1, against two delivery lines that each
            // passed 5.
            var detail = new AsnDetail { LineNo = "1", ItemId = item.Id, Lot = "LotDefault", ExpectQty = 10, ItemPackQty = 1 };
            asn.AsnDetailList.Add(detail);
            asn.AsnDeliveryDetailList.Add(new AsnDeliveryDetail { LineNo = "1", ItemId = item.Id, PurchaseOrderDetailId = 1, ExpectQty = 5, PassQty = 5 });
            asn.AsnDeliveryDetailList.Add(new AsnDeliveryDetail { LineNo = "2", ItemId = item.Id, PurchaseOrderDetailId = 2, ExpectQty = 5, PassQty = 5 });
            RF.Save(asn);

            AppRuntime.Service.Resolve<AsnService>().GroupUpdateAsnDeliveryDetailData(RF.GetById<AsnDetail>(detail.Id), 3);

            var lines = RF.GetById<Asn>(asn.Id).AsnDeliveryDetailList.OrderBy(p => p.LineNo).ToList();
            Assert.Equal(new decimal?[] { 3, 0 }, lines.Select(p => (decimal?)(p.GroupQty ?? 0)).ToArray());
        }

        [Fact]
        public void Updating_delivery_lines_books_the_unqualified_quantity_as_failed()
        {
            var item = NewItem();
            var asn = new Asn { No = "FQ" + _key, AsnState = AsnState.Save };
            // DeliveryLineNo "1" ties this receipt detail to the delivery line with LineNo "1"
            // saved below.
            asn.AsnDetailList.Add(new AsnDetail { LineNo = "1", ItemId = item.Id, Lot = "LotDefault", ExpectQty = 10, ActualQty = 10, QualifiedQty = 4, UnQualifiedQty = 2, ItemPackQty = 1, DeliveryLineNo = "1" });
            RF.Save(asn);
            // The delivery line is saved on its own with AsnId set, starting with zero pass and
            // fail quantities.
            var line = new AsnDeliveryDetail { AsnId = asn.Id, LineNo = "1", ItemId = item.Id, ExpectQty = 10, PassQty = 0, FailQty = 0 };
            RF.Save(line);

            // 实收 10，合格 4、不合格 2（其余待检）：送货行不合格为 2
            AppRuntime.Service.Resolve<AsnService>().UpdateAsnDeliveryDetailData(new EntityList<AsnDeliveryDetail> { line }, RF.GetById<Asn>(asn.Id).AsnDetailList.ToList());
            // Reloaded so the assertion sees the stored values rather than the object handed to
            // the service.
            line = RF.GetById<AsnDeliveryDetail>(line.Id);
            // Received is expected to be the actual 10, passed the qualified 4 and failed the
            // unqualified 2; null pass or fail counts as 0.
            Assert.Equal((10m, 4m, 2m), (line.ReceiveQty, line.PassQty ?? 0, line.FailQty ?? 0));
        }
    }
}
