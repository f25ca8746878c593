/*
 * Runs a two-row table through the import controller with the point repair parameter handler and
 * checks that a failing row does not stop the row after it. The first row names a product with no
 * repair parameter for the customer, so its message column must be filled. The second row names a
 * product that has one, so a point record "R2" with its maximum repair quantity must hang off that
 * parameter.
 */
using System;
using System.Data;
using System.Linq;
using CYVIVO.Common.ImportHelper;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Elec.MES.Repairs;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 008 的点位维修参数导入（PointParamImportHandle，经 072 ImportController）
    /// </summary>
    [Collection("DataTests")]
    public class PointRepairParamImportTests
    {
        /// <summary>
        /// Eight hex characters of a fresh GUID go into every code, so rows left by earlier runs in
        /// the shared database never match this test's codes.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public PointRepairParamImportTests()
        {
            // xUnit builds a new instance for each test, so these tables are migrated before every
            // test in the class.
            PartTables.Migrate(typeof(ProductRepairParam), typeof(PointRepairParam),
                // 保存物料时其他部件的提交处理写入的表
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(ItemStorage), typeof(ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
        }

        [Fact]
        public void A_row_whose_product_has_no_repair_parameter_gets_a_message_and_the_next_row_is_saved()
        {
            var unit = new Unit { Code = "U" + _tag, Name = "个" + _tag, Precision = 0 };
            RF.Save(unit);
            var product = new Item { Code = "P" + _tag, Name = "产品" + _tag, UnitId = unit.Id, Type = ItemType.Product };
            RF.Save(product);
            var bare = new Item { Code = "N" + _tag, Name = "新品" + _tag, UnitId = unit.Id, Type = ItemType.Product };
            RF.Save(bare);
            var customer = new Customer { Code = "C" + _tag, Name = "客户" + _tag };
            RF.Save(customer);
            var param = new ProductRepairParam { ProductId = product.Id, CustomerId = customer.Id };
            RF.Save(param);

            var table = new DataTable();
            foreach (var name in new[] { "产品编码", "客户编码", "点位", "最大维修次数" }) table.Columns.Add(name, typeof(string));
            // The failing row comes first on purpose: the saved "R2" row is only meaningful if the
            // handler goes on after a failure.
            table.Rows.Add(bare.Code, customer.Code, "R1", "2");
            table.Rows.Add(product.Code, customer.Code, "R2", "3");
            var result = AppRuntime.Service.Resolve<ImportController>().ProcessImportData(table, typeof(PointParamImportHandle));

            // Only row 0 is checked for a message, since that is the row whose product has no
            // ProductRepairParam.
            Assert.NotEmpty(result.Rows[0][ImportDataHandle.MessageColumnName].ToString());
            // The string "3" from the table must come back as a MaxRepairQty of 3 on the point
            // filtered by this test's parameter Id.
            Assert.Equal(3, RF.Query<PointRepairParam>().Where(p => p.RepairParamId == param.Id).ToList().Single(p => p.Point == "R2").MaxRepairQty);
        }
    }
}
