/*
 * Exercises MRP and kitting calculations. Some tests run without the database: small subclasses
 * expose the protected batch-splitting and sale-number matching methods. Other tests save realtime
 * inventory, replacement and assignment rows and read them back through resolved services. The
 * batch subclasses take a template whose BatchSettingConfig the test chooses and attach it as
 * KittingManager before splitting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.AlgorithmTemplates;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Impl;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Impl.Assigns;
using CYVIVO.APS.Kitting.ItemBatchSettings;
using CYVIVO.APS.Kitting.ItemBatchSettings.Models;
using CYVIVO.APS.Kitting.ItemReplaces;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.MrpAssignReports.Services;
using CYVIVO.APS.Kitting.RealtimeInventorys;
using CYVIVO.Domain;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 065 的齐套/MRP：批量补充按最大批量拆分（无批量配置、尾数追加且需求正好是整批）、
    /// 专用供应按销售单号整段匹配、实时库存按库存类型查询、扩展属性为空（null）的替代清单判重、
    /// 需求明细的每条供应分配各成一行
    /// </summary>
    [Collection("DataTests")]
    public class KittingMrpTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own id in a high range
        /// and its rows stay apart from other tests; the assignment test also uses it as the report
        /// id.
        /// </summary>
        private readonly double _itemId = 900000000 + new Random().Next(1, 99999999);

        public KittingMrpTests()
        {
            // Only the inventory and replacement tables are migrated for every test; the
            // assignment test migrates its own tables.
            PartTables.Migrate(typeof(RealtimeInventory), typeof(ItemReplace));
        }

        /// <summary>
        /// Sets the protected BatchSettingConfig so a test can pass null or an Append setting.
        /// </summary>
        private class BatchTemplate : MrpTemplate
        {
            public BatchTemplate(BatchSettingConfigValue config) { this.BatchSettingConfig = config; }
        }

        /// <summary>
        /// Exposes the protected CreateBatchRequireQty with the template attached as
        /// KittingManager; PurchaseBatch does the same for the purchase side.
        /// </summary>
        private class ProductBatch : ProductSuggestExecute
        {
            public ProductBatch(MrpTemplate template) { this.KittingManager = template; }
            public List<decimal> Split(ItemBatchSettingInfo info, decimal qty) => this.CreateBatchRequireQty(info, qty);
        }

        private class PurchaseBatch : PurchaseSuggestExecute
        {
            public PurchaseBatch(MrpTemplate template) { this.KittingManager = template; }
            public List<decimal> Split(ItemBatchSettingInfo info, decimal qty) => this.CreateBatchRequireQty(info, qty);
        }

        /// <summary>
        /// Exposes the protected IsIncludeSaleNo; the tests pass comma-separated special numbers
        /// and one sale code.
        /// </summary>
        private class SpecialAssign : SpecialItemAssignExecute
        {
            public bool Matches(string specialNo, string saleCode) => this.IsIncludeSaleNo(specialNo, saleCode);
        }

        [Fact]
        public void Production_batches_without_a_batch_config_split_the_demand_by_the_maximum_batch()
        {
            var execute = new ProductBatch(new BatchTemplate(null));

            // Worked example: 250 at a maximum batch of 100 gives two full batches of 100 and a
            // tail of 50.
            var batches = execute.Split(new ItemBatchSettingInfo { MaxProductBatch = 100 }, 250);

            Assert.Equal(new[] { 100m, 100m, 50m }, batches);
        }

        [Fact]
        public void Appended_batches_of_a_whole_multiple_of_the_maximum_make_no_zero_batch()
        {
            // With the tail set to Append, 200 at a maximum of 100 leaves no tail, so each side
            // must give exactly two batches of 100 and no zero batch. Production reads
            // MaxProductBatch and purchase reads MaxPurchaseBatch.
            var template = new BatchTemplate(new BatchSettingConfigValue { Belong = MantissaBelong.Append });

            var product = new ProductBatch(template).Split(new ItemBatchSettingInfo { MaxProductBatch = 100 }, 200);
            var purchase = new PurchaseBatch(template).Split(new ItemBatchSettingInfo { MaxPurchaseBatch = 100 }, 200);

            Assert.Equal(new[] { 100m, 100m }, product);
            Assert.Equal(new[] { 100m, 100m }, purchase);
        }

        [Fact]
        public void A_dedicated_production_supply_matches_only_a_whole_sale_code_segment()
        {
            var execute = new SpecialAssign();

            // SO123_1 is a prefix of SO123_12, so matching must compare whole entries; only the
            // third case holds SO123_1 as a full entry after the comma.
            Assert.False(execute.Matches("SO123_12", "SO123_1"));
            Assert.False(execute.Matches("SO9_1,SO123_12", "SO123_1"));
            Assert.True(execute.Matches("SO9_1,SO123_1", "SO123_1"));
        }

        [Fact]
        public void Querying_onhand_inventory_without_warehouses_returns_the_onhand_rows()
        {
            // One Inv row and one Online row for the same item; an Inv query with empty warehouse
            // lists must return only the Inv row, with available quantity 5.
            RF.Save(new RealtimeInventory { ItemId = _itemId, RealtimeInventoryType = RealtimeInventoryType.Inv, Quantity = 5, AvailableQty = 5 });
            RF.Save(new RealtimeInventory { ItemId = _itemId, RealtimeInventoryType = RealtimeInventoryType.Online, Quantity = 7, AvailableQty = 7 });

            var rows = AppRuntime.Service.Resolve<RealtimeInventoryService>()
                .QueryDatas(new List<double> { _itemId }, new List<double>(), new List<double>(), RealtimeInventoryType.Inv);

            Assert.Equal((RealtimeInventoryType.Inv, 5m), (rows.Single().RealtimeInventoryType, rows.Single().AvailableQty));
        }

        [Fact]
        public void A_saved_replacement_list_with_a_null_extended_property_counts_as_a_duplicate()
        {
            // The list is saved with a null extended property; the check passes null for that
            // property and must still count the saved list as existing.
            RF.Save(new ItemReplace { ItemId = _itemId, ItemExtProp = null });

            var exists = AppRuntime.Service.Resolve<ItemReplaceService>().IsExistsItemReplace(0, null, null, null, _itemId, null);

            Assert.True(exists);
        }

        [Fact]
        public void A_demand_detail_covered_by_two_supplies_shows_each_supply_row_under_its_own_key()
        {
            PartTables.Migrate(typeof(MrpAssignDemand), typeof(MrpAssignDemandDetail), typeof(MrpAssignSupply), typeof(MrpSupplyDemandRelation));
            // Sharing the per-test id as the report id keeps the query to this test's rows.
            var reportId = _itemId;
            var demand = new MrpAssignDemand { MrpAssignReportId = reportId, ItemId = _itemId, DemandQty = 10, RequireDate = DateTime.Today };
            var detail = new MrpAssignDemandDetail { MrpAssignReportId = reportId, ItemId = _itemId, DemandQty = 10, UnitQty = 1 };
            demand.MrpAssignDemandDetailList.Add(detail);
            RF.Save(demand);
            // Supplies of 4 and 6 together cover the detail's demand of 10, each linked by its own
            // relation row.
            foreach (var qty in new[] { 4m, 6m })
            {
                var supply = new MrpAssignSupply { MrpAssignReportId = reportId, ItemId = _itemId, AvailableQty = qty };
                RF.Save(supply);
                RF.Save(new MrpSupplyDemandRelation { MrpAssignReportId = reportId, MrpAssignDemandDetailId = detail.Id, MrpAssignSupplyId = supply.Id, SupplyQty = qty, DemandQty = qty, SupplyDate = DateTime.Today });
            }

            // One row per supply must come back, quantities 4 and 6, with two distinct ids so
            // neither row hides the other.
            var rows = AppRuntime.Service.Resolve<MrpAssignReportService>().QueryDemandDetailDatas(reportId, demand.Id);

            Assert.Equal(new[] { 4m, 6m }, rows.OrderBy(p => p.SupplyQty).Select(p => p.SupplyQty).ToArray());
            Assert.Equal(2, rows.Select(p => p.Id).Distinct().Count());
        }
    }
}
