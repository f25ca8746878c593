/*
 * Exercises the UDI item-product controller against the test MariaDB database. The constructor
 * points the "master" setting at the database named by CYVIVO_TEST_DB and rebuilds four tables, so
 * each test starts with empty data. The first test inserts the same item-code mapping twice and
 * then an unknown code once. It checks that exactly one product comes back, carrying its item's
 * code and name. The second test builds and fills the usage-plan table itself and checks that the
 * keyword narrows the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Common.Udis.Models;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Packages.Packages.Controllers;
using CYVIVO.Packages.Packings;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 003 的UDI物料产品经它自己的控制器在 MariaDB 上按物料编码写入（同一对应关系不重复写入，未知物料被拒），再按UDI物料查回物料编码与名称
    /// </summary>
    [Collection("DataTests")]
    public class PackagesTests
    {
        public PackagesTests()
        {
            var cs = Environment.GetEnvironmentVariable("CYVIVO_TEST_DB");
            // An empty or whitespace-only variable falls back to a built-in local connection
            // string.
            if (string.IsNullOrWhiteSpace(cs)) cs = "Server=127.0.0.1;Port=3306;Database=cyvivo_test;User ID=cyvivo;Password=cyvivo";
            DbSetting.SetSetting("master", cs);
            using (var db = DbAccesserFactory.Create("master"))
            {
                // Tables are dropped in the reverse of the order passed to the migration below, so
                // all four are recreated with fresh schemas and no rows.
                db.ExecuteNonQuery("DROP TABLE IF EXISTS UDI_ITEM_PRODUCT");
                db.ExecuteNonQuery("DROP TABLE IF EXISTS UDI_ITEM");
                db.ExecuteNonQuery("DROP TABLE IF EXISTS ITEM");
                db.ExecuteNonQuery("DROP TABLE IF EXISTS UNIT");
            }
            DbMigrationRunner.MigrateTables("master", new[] { typeof(Unit), typeof(Item), typeof(UdiItem), typeof(UdiItemProduct) });
        }

        [Fact]
        public void Udi_item_products_are_written_once_by_item_code_and_read_back_with_the_item()
        {
            var unit = new Unit { Code = "PCS", Name = "个", Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "UDI-M-1", Name = "导管", UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            var udi = new UdiItem { OrgCode = "0697", OrgCodeSeq = "06970001" };
            RF.Save(udi);

            var controller = AppRuntime.Service.Resolve<UdiItemProductController>();
            var input = new List<UdiItemProductlViewModel> { new UdiItemProductlViewModel { UdiItemId = udi.Id, ItemCode = "UDI-M-1" } };
            controller.InsertUdiItemProducts(input);
            // This second identical call checks that an existing item/UDI pairing is not written
            // again; the single-row assertion below depends on it.
            controller.InsertUdiItemProducts(input);

            var products = controller.GetByUdiItemIds(new List<double> { udi.Id });
            var product = Assert.Single(products);
            Assert.Equal("UDI-M-1", product.ItemCode);
            Assert.Equal("导管", product.ItemName);
            Assert.Equal(udi.Id, product.UdiItemId);

            // An unknown item code must raise a validation error, and the next assertion shows
            // that the rejected call left the earlier row as the only one.
            Assert.Throws<ValidationException>(() => controller.InsertUdiItemProducts(
                new List<UdiItemProductlViewModel> { new UdiItemProductlViewModel { UdiItemId = udi.Id, ItemCode = "NO-SUCH" } }));
            Assert.Single(controller.GetByUdiItemIds(new List<double> { udi.Id }));
        }

        [Fact]
        public void Production_usage_plans_are_narrowed_by_the_keyword()
        {
            using (var db = DbAccesserFactory.Create("master"))
                db.ExecuteNonQuery("DROP TABLE IF EXISTS PRODUCTION_USAGE_PLAN");
            DbMigrationRunner.MigrateTables("master", new[] { typeof(ProductionUsagePlan) });
            RF.Save(new ProductionUsagePlan { Code = "PU-01", Name = "草丝回用" });
            RF.Save(new ProductionUsagePlan { Code = "PU-02", Name = "硬块回用" });

            // Only PU-01's name contains the keyword, so the first page of ten, with the last
            // argument left at its default, should hold that one plan.
            var plans = AppRuntime.Service.Resolve<ProductionUsagePlanController>().GetProductionUsagePlans("草丝", new PagingInfo(1, 10), default);

            Assert.Equal("PU-01", Assert.Single(plans).Code);
        }
    }
}
