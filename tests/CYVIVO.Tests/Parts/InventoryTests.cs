/*
 * Checks that the material-return criteria find stored transaction subtypes by name, code and
 * state. The constructor drops and rebuilds TRANS_TRANSACTION from the Transaction type before
 * each test. That table then holds the four MaterialReturnTransaction rows the test saves.
 * Searching for the name text 退料 with state Enable expects only TL01 and TL02: TL03 is disabled
 * and QT01's name lacks the text.
 */
using System;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.Inventory.Transactions;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 089 的生产退料单据小类经它自己的查询条件（Fetch 转到 TransactionController）在 MariaDB 上按名称、编码与状态查询
    /// </summary>
    [Collection("DataTests")]
    public class InventoryTests
    {
        public InventoryTests()
        {
            var cs = Environment.GetEnvironmentVariable("CYVIVO_TEST_DB");
            if (string.IsNullOrWhiteSpace(cs)) cs = "Server=127.0.0.1;Port=3306;Database=cyvivo_test;User ID=cyvivo;Password=cyvivo";
            DbSetting.SetSetting("master", cs);
            using (var db = DbAccesserFactory.Create("master"))
                db.ExecuteNonQuery("DROP TABLE IF EXISTS TRANS_TRANSACTION");
            DbMigrationRunner.MigrateTables("master", new[] { typeof(Transaction) });
        }

        [Fact]
        public void Material_return_subtypes_are_found_by_name_code_and_state_through_their_criteria()
        {
            RF.Save(new MaterialReturnTransaction { Code = "TL01", Name = "生产退料", State = State.Enable });
            RF.Save(new MaterialReturnTransaction { Code = "TL02", Name = "超领退料", State = State.Enable });
            RF.Save(new MaterialReturnTransaction { Code = "TL03", Name = "停用退料", State = State.Disable });
            RF.Save(new MaterialReturnTransaction { Code = "QT01", Name = "其他出库", State = State.Enable });

            // The assertion compares arrays, so the results must come back in TL01, TL02 order.
            var enabled = new MaterialReturnTransactionCriteria { Name = "退料", State = State.Enable }.GetList()
                .Cast<MaterialReturnTransaction>().Select(p => p.Code).ToArray();
            Assert.Equal(new[] { "TL01", "TL02" }, enabled);

            // With only a code given, state is not filtered, so the disabled TL03 is still found.
            var byCode = new MaterialReturnTransactionCriteria { Code = "TL03" }.GetList().Cast<MaterialReturnTransaction>().Single();
            Assert.Equal("停用退料", byCode.Name);
            Assert.Equal(State.Disable, byCode.State);
        }
    }
}
