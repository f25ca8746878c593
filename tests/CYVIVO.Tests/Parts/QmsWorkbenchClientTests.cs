/*
 * Checks four server methods that the QMS workbench client calls, each against rows the test saves
 * first. The first finds a quota setting's month target by state, the second splits one list of
 * enterprise ids into workshops and lines, and the third lists waiting first-inspection bills of a
 * workshop with an optional line filter. The fourth looks up a supplier by id. Codes and numbers
 * come from a fresh GUID or random value, so rows left by other runs don't match the lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.PQC.FirstInspBills;
using CYVIVO.QMS.Common;
using CYVIVO.Resources.Enterprises;
using CYVIVO.WorkBenchCommon.Workbench.KPI;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// The QMS workbench's client parts (002, 028) call these server methods: the month's target line of a chart's
    /// indicator, the workshops and lines of an inspection's history, and the first-inspection bills that wait today
    /// </summary>
    [Collection("DataTests")]
    public class QmsWorkbenchClientTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this migration of the quota, enterprise,
        /// first-inspection and item-related tables runs before each test rather than once.
        /// </summary>
        public QmsWorkbenchClientTests()
        {
            PartTables.Migrate(typeof(QuotaTargetSetting), typeof(QuotaTargetDetail), typeof(Enterprise), typeof(EnterpriseLevel), typeof(FirstInspBill),
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(CYVIVO.WMS.Common.ItemStorage), typeof(CYVIVO.WMS.Common.ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
        }

        [Fact]
        public void A_charts_month_target_is_the_active_detail_of_this_year_and_month()
        {
            // The first eight hex characters of a new GUID make the setting's code and name
            // unique, so the lookups by code and name below can only meet this test's setting.
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var setting = new QuotaTargetSetting { Code = "G" + tag, Name = "T" + tag };
            var year = DateTime.Now.Year;
            // Two details share this year's month 3 and differ only by state, and the third lies
            // in the previous year, so each assertion below tests one filter: the state chooses
            // between 90 and 95.5, and the year keeps month 4 out.
            setting.QuotaTargetDetailList.Add(new QuotaTargetDetail { Year = year, Month = 3, Target = 90, State = DataState.Inactive });
            setting.QuotaTargetDetailList.Add(new QuotaTargetDetail { Year = year, Month = 3, Target = 95.5, State = DataState.Active });
            setting.QuotaTargetDetailList.Add(new QuotaTargetDetail { Year = year - 1, Month = 4, Target = 80, State = DataState.Active });
            RF.Save(setting);
            var controller = AppRuntime.Service.Resolve<QuotaTargetSettingController>();

            // Passing 0 as the state returns 95.5, the Active detail's target, while
            // DataState.Inactive returns the 90 of the inactive one.
            Assert.Equal(95.5, controller.GetQuotaMonthTargetSetting("G" + tag, "T" + tag, 3, 0).Target);
            Assert.Equal(90, controller.GetQuotaMonthTargetSetting("G" + tag, "T" + tag, 3, DataState.Inactive).Target);
            // The only month-4 detail belongs to last year, and the call without a state gives
            // null, so the lookup is bound to the current year.
            Assert.Null(controller.GetQuotaMonthTargetSetting("G" + tag, "T" + tag, 4));
        }

        [Fact]
        public void Workshops_and_lines_are_taken_by_id_each_of_its_own_type()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            // The enterprises below get their kind only through the level they point to with
            // LevelId, one level of type WorkShop and one of type Line.
            var shopLevel = new EnterpriseLevel { Name = "S" + tag, Type = EnterpriseType.WorkShop };
            var lineLevel = new EnterpriseLevel { Name = "L" + tag, Type = EnterpriseType.Line };
            RF.Save(shopLevel);
            RF.Save(lineLevel);
            var shop = new Enterprise { Code = "S" + tag, Name = "S" + tag, LevelId = shopLevel.Id };
            RF.Save(shop);
            // The line hangs under the shop through TreePId, but each lookup is expected to return
            // just the id of its own type from the same mixed list.
            var line = new Enterprise { Code = "L" + tag, Name = "L" + tag, LevelId = lineLevel.Id, TreePId = shop.Id };
            RF.Save(line);
            // Both ids go into one list, so each method has to drop the id of the other type.
            var ids = new List<double> { shop.Id, line.Id };
            var controller = AppRuntime.Service.Resolve<EnterpriseController>();

            Assert.Equal(new[] { shop.Id }, controller.GetWorkShopByIds(ids).Select(e => e.Id));
            Assert.Equal(new[] { line.Id }, controller.GetLinesByIds(ids).Select(e => e.Id));
        }

        [Fact]
        public void The_waiting_board_lists_todays_uninspected_first_bills_of_a_workshop_and_its_lines()
        {
            // Next(1000000) gives 0 to 999999, so the workshop id is 1000 to 1000999; it keeps
            // this run's bills apart and also forms the unit and item codes.
            var shop = 1000 + new Random().Next(1000000);
            var unit = new Unit { Code = "FI" + shop, Name = "个", Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "FI" + shop, Name = "首检", UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            // Every bill shares the workshop, the item and the ids 1 for factory, work order and
            // inspection mode, and gets a GUID as its number; only the line and the inspection
            // status vary.
            FirstInspBill Bill(double line, InspectionStatus status) => new FirstInspBill
            {
                No = Guid.NewGuid().ToString("N"), FactoryId = 1, WorkOrderId = 1, WorkShopId = shop, LineId = line, ItemId = item.Id,
                InspectionModeId = 1, Qty = 1, InspectionStatus = status
            };
            var waiting = Bill(7, InspectionStatus.WaitInspection);
            RF.Save(waiting);
            RF.Save(Bill(8, InspectionStatus.WaitInspection));
            RF.Save(Bill(7, InspectionStatus.Completed));
            var controller = AppRuntime.Service.Resolve<FirstInspBillController>();

            Assert.Equal(new[] { waiting.Id }, controller.GetWattingInspFirstBills(shop, new[] { "7" }).Select(b => b.Id));
            // Without a line filter both waiting bills come back and the completed one still
            // doesn't, giving 2.
            Assert.Equal(2, controller.GetWattingInspFirstBills(shop).Count);
        }

        [Fact]
        public void An_inspections_supplier_is_found_by_its_id()
        {
            // Only this test needs the supplier tables, so it migrates them here instead of in the
            // constructor.
            PartTables.Migrate(typeof(CYVIVO.CSM.Suppliers.Supplier), typeof(CYVIVO.WMS.Common.SupplierRequire));
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var supplier = new CYVIVO.CSM.Suppliers.Supplier { Code = "S" + tag, Name = "供应商" + tag };
            RF.Save(supplier);
            var controller = AppRuntime.Service.Resolve<CYVIVO.CSM.Suppliers.SupplierController>();

            Assert.Equal("S" + tag, controller.GetSupplier(supplier.Id).Code);
            // No supplier has the id -1, and the method returns null for it rather than throwing.
            Assert.Null(controller.GetSupplier(-1d));
        }
    }
}
