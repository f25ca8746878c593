/*
 * Checks MonthOutputCriteria filtering of monthly output targets by year, month and base type on
 * the test database. The constructor drops and recreates Month_Output, so the three rows saved
 * here are the only ones.
 */
using System;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.MES.SuperToBigGoods;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 095 的月产量目标经它自己的查询条件（Fetch 转到 MonthOutputController）在 MariaDB 上按年、月（YEAR()/MONTH()）与计量基准查询
    /// </summary>
    [Collection("DataTests")]
    public class MonthOutputTests
    {
        public MonthOutputTests()
        {
            var cs = Environment.GetEnvironmentVariable("CYVIVO_TEST_DB");
            if (string.IsNullOrWhiteSpace(cs)) cs = "Server=127.0.0.1;Port=3306;Database=cyvivo_test;User ID=cyvivo;Password=cyvivo";
            DbSetting.SetSetting("master", cs);
            using (var db = DbAccesserFactory.Create("master"))
                db.ExecuteNonQuery("DROP TABLE IF EXISTS Month_Output");
            DbMigrationRunner.MigrateTables("master", new[] { typeof(MonthOutput) });
        }

        [Fact]
        public void Month_outputs_are_found_by_year_month_and_base_type()
        {
            // Three rows: months 3 (Area) and 4 (Weight) of one year, and a month-3 Area row from
            // the year before. Each row has a different target, so every result set can be
            // recognized by its targets.
            RF.Save(new MonthOutput { YearMonth = new DateTime(2026, 3, 1), FactoryId = 1, ProcessId = 7, BaseType = BaseType.Area, TargetOutput = 1200 });
            RF.Save(new MonthOutput { YearMonth = new DateTime(2026, 4, 1), FactoryId = 1, ProcessId = 7, BaseType = BaseType.Weight, TargetOutput = 800 });
            RF.Save(new MonthOutput { YearMonth = new DateTime(2025, 3, 1), FactoryId = 1, ProcessId = 7, BaseType = BaseType.Area, TargetOutput = 900 });

            // Targets are sorted ascending, so the assertions don't depend on query order.
            decimal[] Targets(MonthOutputCriteria criteria) => criteria.GetList().Cast<MonthOutput>().Select(p => p.TargetOutput).OrderBy(p => p).ToArray();

            // Year only: both rows of that year, 800 and 1200.
            Assert.Equal(new[] { 800m, 1200m }, Targets(new MonthOutputCriteria { Year = 2026 }));
            // Month only: month 3 of both years, 900 and 1200.
            Assert.Equal(new[] { 900m, 1200m }, Targets(new MonthOutputCriteria { Month = 3 }));
            // Year and Area together leave only 1200.
            Assert.Equal(new[] { 1200m }, Targets(new MonthOutputCriteria { Year = 2026, BaseType = BaseType.Area }));
        }
    }
}
