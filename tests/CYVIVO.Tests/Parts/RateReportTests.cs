/*
 * Checks the market maintenance rate that the rate report controller reads for last month, against
 * a MariaDB database set by CYVIVO_TEST_DB with a local fallback. Before each test the report and
 * KPI model tables are dropped and migrated again, so the two rows the test saves are the only
 * data.
 */
using System;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.QMS.WorkBench.Common;
using CYVIVO.WorkBenchCommon.Workbench.KPI;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 004 的市场品质维修率经它自己的控制器在 MariaDB 上取上月数据：只计上月的行，同年其他月份的行不计入
    /// </summary>
    [Collection("DataTests")]
    public class RateReportTests
    {
        public RateReportTests()
        {
            var cs = Environment.GetEnvironmentVariable("CYVIVO_TEST_DB");
            if (string.IsNullOrWhiteSpace(cs)) cs = "Server=127.0.0.1;Port=3306;Database=cyvivo_test;User ID=cyvivo;Password=cyvivo";
            DbSetting.SetSetting("master", cs);
            using (var db = DbAccesserFactory.Create("master"))
                foreach (var table in new[] { "QMS_RATE_REPORT", "KPI_MODEL" })
                    db.ExecuteNonQuery("DROP TABLE IF EXISTS " + table);
            DbMigrationRunner.MigrateTables("master", new[] { typeof(PrepareDataForRateReport), typeof(KpiModel) });
        }

        [Fact]
        public void Last_months_maintenance_rate_counts_only_last_month()
        {
            var prev = DateTime.Now.AddMonths(-1);
            // Another month of the same year as last month.
            var other = prev.Month == 1 ? 2 : prev.Month - 1;
            RF.Save(new PrepareDataForRateReport { RateReportType = RateReportType.RisMaintRate, Year = prev.Year, Month = prev.Month, Total = 100, Qty = 90 });
            RF.Save(new PrepareDataForRateReport { RateReportType = RateReportType.RisMaintRate, Year = prev.Year, Month = other, Total = 100, Qty = 10 });

            var rate = AppRuntime.Service.Resolve<RateReportController>().GetMaintRate();

            // The result holds 80 and 90; 90 matches last month's row of 90 out of 100, while the
            // other month's 10 out of 100 appears in neither value.
            Assert.Equal(new[] { 80d, 90d }, rate);
        }
    }
}
