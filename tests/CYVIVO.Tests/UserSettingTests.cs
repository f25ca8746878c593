/*
 * Checks that user settings are stored per user and per source key in the database, then
 * overwritten, read back and deleted.
 */
using System;
using CYVIVO.Common.Setting;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 072 的个人设置（UserSetting 与它的控制器）在 MariaDB 上保存、按条件查询、修改与删除
    /// </summary>
    [Collection("DataTests")]
    public class UserSettingTests
    {
        /// <summary>
        /// xUnit runs this before each test, so every test starts with an empty SYS_USER_SETTING
        /// table created from the UserSetting mapping.
        /// </summary>
        public UserSettingTests()
        {
            var cs = Environment.GetEnvironmentVariable("CYVIVO_TEST_DB");
            if (string.IsNullOrWhiteSpace(cs)) cs = "Server=127.0.0.1;Port=3306;Database=cyvivo_test;User ID=cyvivo;Password=cyvivo";
            DbSetting.SetSetting("master", cs);
            using (var db = DbAccesserFactory.Create("master"))
                db.ExecuteNonQuery("DROP TABLE IF EXISTS SYS_USER_SETTING");
            DbMigrationRunner.MigrateTables("master", new[] { typeof(UserSetting) });
        }

        [Fact]
        public void A_users_setting_is_saved_read_by_key_and_source_overwritten_and_deleted()
        {
            AppRuntime.Principal = new DataPortalPrincipal(7, 8, "tester");
            var service = new UserSettingService_DB();

            service.AddUserSetting("columns", new[] { 1, 2 });
            service.AddUserSetting("columns", new[] { 9 }, "report");
            // Saving the same key with no source replaces [1, 2], so the read below gives [3],
            // while the "report" entry is kept separately.
            service.AddUserSetting("columns", new[] { 3 });

            Assert.Equal(new[] { 3 }, service.GetUserSetting<int[]>("columns"));
            Assert.Equal(new[] { 9 }, service.GetUserSetting<int[]>("columns", "report"));

            // Changing only the second principal argument from 8 to 9 hides the first user's
            // setting.
            AppRuntime.Principal = new DataPortalPrincipal(7, 9, "other");
            Assert.Null(service.GetUserSetting<int[]>("columns"));

            AppRuntime.Principal = new DataPortalPrincipal(7, 8, "tester");
            // Delete returns true when a row was removed and false once nothing is left, and it
            // leaves the "report" entry in place.
            Assert.True(service.DeleteUserSetting("columns"));
            Assert.Null(service.GetUserSetting<int[]>("columns"));
            Assert.False(service.DeleteUserSetting("columns"));
            Assert.Equal(new[] { 9 }, service.GetUserSetting<int[]>("columns", "report"));
        }
    }
}
