/*
 * Tests user and inventory organization rules of the user controller and the import handler:
 * saving again an organization that has an external id, importing organization users from a
 * DataTable, the users a non-admin may list, signature lockout and signature checks, and the
 * password length policy. A static Lazy migrates every mapped table once for all instances. The
 * principal and current organization are captured when an instance is built and written back in
 * Dispose, because some tests change them. Organizations are inserted with SQL, and the policy
 * test puts the security policy back in a finally block.
 */
using System;
using System.Data;
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Rbac.InvOrgs;
using CYVIVO.Rbac.Users;
using CYVIVO.Rbac.Users.Configs;
using CYVIVO.Security;
using Xunit;
using InvOrg = CYVIVO.Rbac.InvOrgs.InvOrg;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 103 的用户与库存组织：已保存的库存组织带着外部ID再次保存；导入库存组织用户（同一组织的第二行已有的用户、带前导零的组织编码）；
    /// 非管理员按库存组织列出用户；签名密码错误次数超限后签名被锁定；以存储的签名密码值签名被拒绝；密码策略下不能改成空密码
    /// </summary>
    [Collection("DataTests")]
    public class RbacUsersAndInvOrgsTests : IDisposable
    {
        private static readonly Lazy<bool> _tables = new Lazy<bool>(() =>
        {
            PartTables.Migrate();
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes());
            return true;
        });

        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the principal and
        /// organization before the constructor replaces the principal.
        /// </summary>
        private readonly (System.Security.Principal.IPrincipal, int?) _previous = (AppRuntime.Principal, AppRuntime.InvOrg);

        public RbacUsersAndInvOrgsTests()
        {
            _ = _tables.Value;
            AppRuntime.Principal = new DataPortalPrincipal(1, 1, "tester");
        }

        public void Dispose() => (AppRuntime.Principal, AppRuntime.InvOrg) = _previous;

        private static UserController Users => AppRuntime.Service.Resolve<UserController>();

        private User NewUser(string suffix)
        {
            var employee = new CYVIVO.Common.Employees.Employee { Code = "E" + _key + suffix, Name = "员工" + suffix };
            RF.Save(employee);
            var user = new User { Code = "U" + _key + suffix, EmployeeId = employee.Id };
            RF.Save(user);
            return user;
        }

        /// <summary>
        /// 库存组织的行直接写入：新建库存组织时的提交处理还要建“admin”角色，测试库里已有它
        /// </summary>
        private InvOrg NewInvOrg(string externalId = null)
        {
            // Next(100000, int.MaxValue) gives at least six digits and never a leading zero, which
            // the leading-zero import test depends on.
            var org = new InvOrg { Code = new Random().Next(100000, int.MaxValue), Name = "组织" + _key, ExternalId = externalId };
            // The id is generated here because the row is written with SQL and not through
            // RF.Save, which would assign it.
            org.GenerateId();
            using (var db = DbAccesserFactory.Create("master"))
            {
                db.ExecuteNonQuery("INSERT INTO SYS_INV_ORG (ID, CODE, NAME, EXTERNAL_ID) VALUES (@id, @code, @name, @ext)",
                    db.ParameterFactory.CreateParameter("@id", org.Id), db.ParameterFactory.CreateParameter("@code", org.Code),
                    db.ParameterFactory.CreateParameter("@name", org.Name), db.ParameterFactory.CreateParameter("@ext", externalId));
            }
            // Reading the row back through RF gives an entity loaded the usual way, ready to be
            // changed and saved.
            return RF.GetById<InvOrg>(org.Id);
        }

        [Fact]
        public void A_saved_inventory_organization_with_an_external_id_can_be_saved_again()
        {
            var org = this.NewInvOrg("X" + _key);

            org.Name = "改名" + _key;
            // Saving the loaded organization again, with its external id set, must succeed; the
            // assert reads the new name back.
            RF.Save(org);

            Assert.Equal("改名" + _key, RF.GetById<InvOrg>(org.Id).Name);
        }

        [Fact]
        public void An_imported_user_already_in_the_organization_of_an_earlier_row_is_refused_and_not_added_twice()
        {
            var org = this.NewInvOrg();
            var fresh = this.NewUser("a");
            var member = this.NewUser("b");
            // The second user is already in the organization before the import runs.
            RF.Save(new UserInInvOrg { UserId = member.Id, InvOrgId = org.Id });
            var table = new DataTable();
            foreach (var column in new[] { "用户编码", "库存组织编码" }) table.Columns.Add(column);
            table.Rows.Add(fresh.Code, org.Code.ToString());
            // The first row adds a new member; the second names a user already in the
            // organization, and the codes go in as text.
            table.Rows.Add(member.Code, org.Code.ToString());

            var message = new ImportDataHandle().ImportProcess(table, typeof(InvOrgUserImportHandle), null);

            // The message still reports completion even though the second row is refused.
            Assert.Contains("导入完成", message);
            Assert.Equal(1, DB.Query<UserInInvOrg>().Where(p => p.UserId == fresh.Id && p.InvOrgId == org.Id).Count());
            // Exactly one link each: the new user was added once, and the existing member was not
            // added a second time.
            Assert.Equal(1, DB.Query<UserInInvOrg>().Where(p => p.UserId == member.Id && p.InvOrgId == org.Id).Count());
        }

        [Fact]
        public void An_organization_code_imported_with_a_leading_zero_adds_the_user_to_that_organization()
        {
            var org = this.NewInvOrg();
            var user = this.NewUser("");
            var table = new DataTable();
            foreach (var column in new[] { "用户编码", "库存组织编码" }) table.Columns.Add(column);
            // A code of 123456 goes in as 0123456, which the import is expected to read as the
            // same organization.
            table.Rows.Add(user.Code, "0" + org.Code);

            var message = new ImportDataHandle().ImportProcess(table, typeof(InvOrgUserImportHandle), null);

            Assert.Contains("导入完成", message);
            Assert.Equal(1, DB.Query<UserInInvOrg>().Where(p => p.UserId == user.Id && p.InvOrgId == org.Id).Count());
        }

        [Fact]
        public void A_non_admin_lists_the_users_of_the_current_organization_and_those_without_any()
        {
            var org = this.NewInvOrg();
            var other = this.NewInvOrg();
            var inOrg = this.NewUser("a");
            var inOther = this.NewUser("b");
            var withoutOrg = this.NewUser("c");
            RF.Save(new UserInInvOrg { UserId = inOrg.Id, InvOrgId = org.Id });
            RF.Save(new UserInInvOrg { UserId = inOther.Id, InvOrgId = other.Id });
            var caller = this.NewUser("d");
            // The caller becomes an ordinary user with no organization link of its own, built from
            // its employee id, id and code.
            AppRuntime.Principal = new DataPortalPrincipal(caller.EmployeeId.Value, caller.Id, caller.Code);
            AppRuntime.InvOrg = org.Code;

            // Filtering by the U prefix and key keeps only this test's four users; ordinal sorting
            // on both sides makes the order irrelevant.
            var users = Users.GetUsers(new UserCriteria { Code = "U" + _key }).Cast<User>().Select(p => p.Code).OrderBy(p => p, StringComparer.Ordinal);

            // Expected: the user in the current organization, the user with none and the caller,
            // who also has none; the user of the other organization is left out.
            Assert.Equal(new[] { inOrg.Code, withoutOrg.Code, caller.Code }.OrderBy(p => p, StringComparer.Ordinal), users);
        }

        [Fact]
        public void After_too_many_wrong_signature_passwords_the_right_one_is_refused_as_locked()
        {
            var user = this.NewUser("");
            user.EnableSignature = true;
            RF.Save(user);
            var security = DB.Query<UserSecurity>().Where(p => p.UserId == user.Id).FirstOrDefault();
            Users.SaveSignPwd(security, "sign" + _key);
            // The attempt limit comes from the policy, or 5 without one, and is at least 1; a
            // policy of 3 means three wrong attempts.
            var times = Math.Max(1, Users.GetSecurityPolicy()?.FailedPwdTimes ?? 5);
            for (var i = 0; i < times; i++)
            {
                Assert.Throws<AuthenticationException>(() => Users.SignCheck(user.Code, "wrong"));
            }

            // Once the limit is reached even the right password is refused, with the UserLocked
            // error code.
            var locked = Assert.Throws<AuthenticationException>(() => Users.SignCheck(user.Code, "sign" + _key));
            Assert.Equal(AuthenticationErrorCode.UserLocked, locked.ErrorCode);
        }

        [Fact]
        public void A_signature_is_refused_with_the_stored_signature_password_value_and_passes_with_the_password()
        {
            var user = this.NewUser("");
            user.EnableSignature = true;
            RF.Save(user);
            var security = DB.Query<UserSecurity>().Where(p => p.UserId == user.Id).FirstOrDefault();
            Users.SaveSignPwd(security, "sign" + _key);
            // The stored SignPassword is read back after SaveSignPwd so the next assert can try it
            // as a password.
            var stored = DB.Query<UserSecurity>().Where(p => p.UserId == user.Id).FirstOrDefault().SignPassword;

            // The stored value itself is refused, while the plain password passes and returns the
            // same user.
            Assert.Throws<AuthenticationException>(() => Users.SignCheck(user.Code, stored));
            Assert.Equal(user.Id, Users.SignCheck(user.Code, "sign" + _key).Id);
        }

        [Fact]
        public void Under_a_minimum_length_policy_the_password_cannot_be_changed_to_an_empty_one()
        {
            var user = this.NewUser("");
            var policy = Users.GetSecurityPolicy();
            var isNew = policy == null;
            // Without a saved policy a new one is made; isNew tells the finally block to delete it
            // instead of restoring a length.
            policy = policy ?? new SecurityPolicy();
            var length = policy.Length;
            policy.Length = 6;
            RF.Save(policy);
            try
            {
                // The new user is expected to hold the configured default password for users, so
                // it serves as the old password.
                var defaultPwd = ConfigService.GetConfig(new PasswordConfig(), typeof(User)).DefaultPassword;

                // An empty new password is shorter than the length of 6 just saved, and the update
                // throws a ValidationException.
                Assert.Throws<CYVIVO.Domain.Validation.ValidationException>(() => Users.UpdatePassword(user.Id, defaultPwd, ""));
            }
            finally
            {
                // Marking the entity Deleted makes the following save remove the policy created
                // here; an existing policy gets its old length back.
                if (isNew) { policy.PersistenceStatus = PersistenceStatus.Deleted; }
                else { policy.Length = length; }
                RF.Save(policy);
            }
        }
    }
}
