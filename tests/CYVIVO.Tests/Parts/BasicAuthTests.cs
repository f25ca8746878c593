/*
 * Tests BasicAuthController.ValidBasicAuth. A user with the right password is rejected with
 * ValidationException until a BasicAuth record for that user code and type exists; then the same
 * call returns that user. The test creates an employee and a user, sets the raw password on the
 * user's security row and clears the change-next-time flag, so only the BasicAuth record differs
 * between the two calls.
 */
using System;
using System.Linq;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Rbac.Security.Authenticates;
using CYVIVO.Rbac.Users;
using CYVIVO.Security.Authentications;
using CYVIVO.ZENNOTIA.BaseData.BasicAuth;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 071 的客制权限验证：账号密码正确的用户只有在客制权限管控中有该类型的权限时才通过
    /// </summary>
    [Collection("DataTests")]
    public class BasicAuthTests
    {
        /// <summary>
        /// Static and lazy so the BasicAuth table and the mapped master tables are migrated at most
        /// once for the class.
        /// </summary>
        private static readonly Lazy<bool> _tables = new Lazy<bool>(() =>
        {
            PartTables.Migrate(typeof(BasicAuth));
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes());
            return true;
        });

        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);

        public BasicAuthTests()
        {
            _ = _tables.Value;
            AppRuntime.Principal = new DataPortalPrincipal(1, 1, "tester");
            // Registers the native authentication provider before each test, so the password check
            // in ValidBasicAuth has a provider to use.
            AuthenticateManager.Current.RegisterProvider<NativeProvider>();
        }

        [Fact]
        public void A_user_passes_the_custom_authorization_check_only_with_a_record_of_that_type()
        {
            var employee = new CYVIVO.Common.Employees.Employee { Code = "E" + _key, Name = "配方员" };
            RF.Save(employee);
            var user = new User { Code = "U" + _key, EmployeeId = employee.Id };
            RF.Save(user);
            // The user's security row is looked up by UserId; the calls below need its Id, so the
            // test expects saving a user to have produced it.
            var security = DB.Query<UserSecurity>().Where(p => p.UserId == user.Id).FirstOrDefault();
            var users = AppRuntime.Service.Resolve<UserController>();
            users.SaveRawPwd(security, "pw" + _key);
            users.UpdateChangePwdNextTime(security.Id, false);
            var basicAuth = AppRuntime.Service.Resolve<BasicAuthController>();

            // Same correct password and type as the later call; only the missing BasicAuth record
            // makes this one fail.
            Assert.Throws<ValidationException>(() => basicAuth.ValidBasicAuth(user.Code, "pw" + _key, BasicAuthTypeEnum.PruductBatch));

            RF.Save(new BasicAuth { UserCode = user.Code, BasicAuthType = BasicAuthTypeEnum.PruductBatch });
            // The record is matched on UserCode and type, and the returned user must be the one
            // just created.
            Assert.Equal(user.Id, basicAuth.ValidBasicAuth(user.Code, "pw" + _key, BasicAuthTypeEnum.PruductBatch).Id);
        }
    }
}
