/*
 * Exercises product routing version import and process BOM saving against migrated tables. Helpers
 * create a unit and a product, or a routing with one named version, and append a per-instance tag
 * to every code so rows from different tests and runs never collide. Import builds a string
 * DataTable and hands it to the import controller together with the routing handler type. Tests
 * then query the saved versions by product, read the message column of a returned row, or catch
 * the validation exception thrown by a direct BOM save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Elec.MES.Routings;
using CYVIVO.Elec.MES.Routings.ImportRoutings;
using CYVIVO.Items;
using CYVIVO.Tech.Routings;
using CYVIVO.WMS.Common;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 008 的产品工艺路线导入（ImportProductRoutingVersionHandle，经 072 ImportController）：
    /// 同名版本按各自的工艺路线取，保存失败的提示写在失败的那一行
    /// </summary>
    [Collection("DataTests")]
    public class ProductRoutingImportTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets its own tag.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public ProductRoutingImportTests()
        {
            PartTables.Migrate(typeof(Routing), typeof(RoutingVersion), typeof(ProductRoutingVersion), typeof(ProductRoutingBom), typeof(ProductRoutingBomImportRecord), typeof(ProductBomDetail), typeof(ProductBomDetailPropertyValue), typeof(ProductBomDetailAlternative), typeof(CYVIVO.Elec.Core.ProductBoms.ProductBomDeck), typeof(CYVIVO.Tech.Processs.Process), typeof(CYVIVO.Tech.Routings.RoutingProcess), typeof(CYVIVO.Tech.Processs.WorkStep),
                // 保存物料时其他部件的提交处理写入的表
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(ItemStorage), typeof(ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
        }

        private Item NewProduct()
        {
            // The unit is saved first because the item below needs its generated Id for UnitId.
            var unit = new Unit { Code = "U" + _tag, Name = "个" + _tag, Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "P" + _tag, Name = "产品" + _tag, UnitId = unit.Id, Type = ItemType.Product };
            RF.Save(item);
            return item;
        }

        private RoutingVersion NewRoutingVersion(string routingName, string version)
        {
            var routing = new Routing { Code = routingName, Name = routingName };
            RF.Save(routing);
            // The version Name is not made unique per routing, so two routings can both carry a
            // version named V1, which the first test relies on.
            var rv = new RoutingVersion { RoutingId = routing.Id, Name = version };
            RF.Save(rv);
            return rv;
        }

        private DataTable Import(params string[][] rows)
        {
            var table = new DataTable();
            // Every column is a string column in this fixed order. Each row array supplies the
            // product code, the routing name, the version name and a fourth value, which the tests
            // leave empty.
            foreach (var name in new[] { "产品编码", "工艺路线", "工艺路线版本", "工段" }) table.Columns.Add(name, typeof(string));
            foreach (var row in rows) table.Rows.Add(row);
            // The table that comes back is the one the tests read per-row messages from, through
            // ImportDataHandle.MessageColumnName.
            return AppRuntime.Service.Resolve<ImportController>().ProcessImportData(table, typeof(ImportProductRoutingVersionHandle));
        }

        [Fact]
        public void A_version_label_shared_by_two_routings_is_saved_with_each_routings_own_version()
        {
            var product = NewProduct();
            var v1 = NewRoutingVersion("R1" + _tag, "V1");
            var v2 = NewRoutingVersion("R2" + _tag, "V1");

            // Both rows use version name V1 but under different routings. The assertions look each
            // saved record up by RoutingId and require it to point at that routing's own version.
            Import(new[] { product.Code, "R1" + _tag, "V1", "" }, new[] { product.Code, "R2" + _tag, "V1", "" });

            var saved = RF.Query<ProductRoutingVersion>().Where(p => p.ProductId == product.Id).ToList();
            Assert.Equal(v1.Id, saved.Single(p => p.RoutingId == v1.RoutingId).RoutingVersionId);
            Assert.Equal(v2.Id, saved.Single(p => p.RoutingId == v2.RoutingId).RoutingVersionId);
        }

        [Fact]
        public void A_row_that_fails_to_save_after_a_rejected_row_gets_its_own_message()
        {
            var product = NewProduct();
            var v1 = NewRoutingVersion("R1" + _tag, "V1");
            // Saving this combination beforehand makes the second imported row a duplicate of an
            // existing record.
            RF.Save(new ProductRoutingVersion { ProductId = product.Id, RoutingId = v1.RoutingId, RoutingVersionId = v1.Id });

            // Row 0 names a product code that was never saved, so it is rejected. Row 1 repeats
            // the pre-saved record. Its duplicate message must appear on row index 1, not on the
            // rejected row before it.
            var result = Import(new[] { "NO" + _tag, "R1" + _tag, "V1", "" }, new[] { product.Code, "R1" + _tag, "V1", "" });

            Assert.Contains("已经存在", result.Rows[1][ImportDataHandle.MessageColumnName].ToString());
        }

        [Fact]
        public void A_new_process_bom_row_over_the_product_bom_unit_quantity_is_refused()
        {
            var product = NewProduct();
            var material = new Item { Code = "M" + _tag, Name = "物料" + _tag, UnitId = product.UnitId, Type = ItemType.RawMaterial };
            RF.Save(material);
            var bom = new ProductBom { Code = "BOM" + _tag, ProductId = product.Id };
            RF.Save(bom);
            // The product BOM allows 2 units of the material per product. The routing BOM row
            // below asks for 3, and since 3 > 2 the save is refused.
            RF.Save(new ProductBomDetail { ProductBomId = bom.Id, ItemId = material.Id, UnitId = product.UnitId, UnitQty = 2 });
            var rv = NewRoutingVersion("R1" + _tag, "V1");
            var version = new ProductRoutingVersion { ProductId = product.Id, RoutingId = rv.RoutingId, RoutingVersionId = rv.Id };
            RF.Save(version);
            var process = new CYVIVO.Tech.Processs.Process { Code = "P" + _tag, Name = "工序" + _tag };
            RF.Save(process);

            var row = new ProductRoutingBom { ProductRoutingVersionId = version.Id, MaterialId = material.Id, ProcessId = process.Id, Amount = 3 };
            // The save gets the new row and an empty import-record list, and the assertion checks
            // the message of the thrown ValidationException.
            var refused = Assert.Throws<ValidationException>(() => AppRuntime.Service.Resolve<ElecRoutingController>().SaveProductRoutingBom(new List<ProductRoutingBom> { row }, new List<ProductRoutingBomImportRecord>()));
            Assert.Contains("超过了产品bom", refused.Message);
        }
    }
}
