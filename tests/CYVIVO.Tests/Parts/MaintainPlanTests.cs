/*
 * Checks that the maintenance controller's query by execution state returns only the plans in that
 * state, on the database named by CYVIVO_TEST_DB or else a local default. The constructor drops
 * and recreates the plan table, so each test starts with no plans.
 */
using System;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.EMS.Maintains;
using CYVIVO.EMS.Maintains.Plans;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 005 的保养计划经它自己的控制器在 MariaDB 上按执行状态查询：给出状态时只返回该状态的计划
    /// </summary>
    [Collection("DataTests")]
    public class MaintainPlanTests
    {
        public MaintainPlanTests()
        {
            // The environment variable, when set, replaces the built-in local connection.
            var cs = Environment.GetEnvironmentVariable("CYVIVO_TEST_DB");
            if (string.IsNullOrWhiteSpace(cs)) cs = "Server=127.0.0.1;Port=3306;Database=cyvivo_test;User ID=cyvivo;Password=cyvivo";
            DbSetting.SetSetting("master", cs);
            using (var db = DbAccesserFactory.Create("master"))
                db.ExecuteNonQuery("DROP TABLE IF EXISTS EMS_MAINTAIN_PLAN");
            DbMigrationRunner.MigrateTables("master", new[] { typeof(MaintainPlan) });
        }

        [Fact]
        public void Plans_asked_for_by_execution_state_are_the_plans_in_that_state()
        {
            RF.Save(new MaintainPlan { MaintainNo = "MP-1", ExeState = ExeState.NotPerformed, PlanBeginDate = DateTime.Today, PlanEndDate = DateTime.Today });
            RF.Save(new MaintainPlan { MaintainNo = "MP-2", ExeState = ExeState.Overdue, PlanBeginDate = DateTime.Today, PlanEndDate = DateTime.Today });

            // Asks for Overdue, page 1 of size 10: MP-2 matches, while MP-1 is NotPerformed and
            // must be excluded.
            var plans = AppRuntime.Service.Resolve<MaintainController>().GetMaintainPlansByExeState(ExeState.Overdue, new PagingInfo(1, 10), null);

            Assert.Equal("MP-2", Assert.Single(plans).MaintainNo);
        }
    }
}
