/*
 * Calls the menu and role controller methods that the desktop permission part uses, against rows
 * each test saves under a fresh eight-character key. A static Lazy migrates every mapped table
 * once for all instances, and the constructor touches it and then sets a principal with ids 1 and
 * the name tester before each test. Helpers create a user with its own employee, a role, or a user
 * linked to a role, which the tests combine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Platform;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Menus;
using CYVIVO.Rbac.Roles;
using CYVIVO.Rbac.Users;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 桌面客户端的权限部件（119）调用的 103 服务器方法，经它们的控制器
    /// </summary>
    [Collection("DataTests")]
    public class RbacClientTests
    {
        /// <summary>
        /// Being static, the Lazy runs the migration once per test run however many instances xUnit
        /// builds; if the factory throws, the Lazy keeps that exception and every later test gets
        /// it too.
        /// </summary>
        private static readonly Lazy<bool> _tables = new Lazy<bool>(() =>
        {
            PartTables.Migrate();
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes());
            return true;
        });

        /// <summary>
        /// xUnit builds one instance per test, so each test gets its own key and its rows don't
        /// collide with another test's.
        /// </summary>
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);

        public RbacClientTests()
        {
            _ = _tables.Value;
            AppRuntime.Principal = new DataPortalPrincipal(1, 1, "tester");
        }

        private static RoleController Roles => AppRuntime.Service.Resolve<RoleController>();

        /// <summary>
        /// Each user gets a new employee; the suffix keeps the codes of two users in one test
        /// apart, such as Ekey-a and Ukey-a next to Ekey-b and Ukey-b.
        /// </summary>
        private User NewUser(string suffix = "")
        {
            var employee = new CYVIVO.Common.Employees.Employee { Code = "E" + _key + suffix, Name = "员工" + suffix };
            RF.Save(employee);
            var user = new User { Code = "U" + _key + suffix, EmployeeId = employee.Id };
            RF.Save(user);
            return user;
        }

        private Role NewRole()
        {
            var role = new Role { Code = "R" + _key, Name = "角色" + _key };
            RF.Save(role);
            return role;
        }

        /// <summary>
        /// Saves a user and a role and links them with a UserInRole row, returning both.
        /// </summary>
        private (User user, Role role) UserInRole()
        {
            var user = this.NewUser();
            var role = this.NewRole();
            RF.Save(new UserInRole { UserId = user.Id, RoleId = role.Id });
            return (user, role);
        }

        [Fact]
        public void The_auto_start_user_lookup_finds_the_matching_users_not_yet_set_for_the_menu()
        {
            var set = this.NewUser("a");
            var other = this.NewUser("b");
            // Only user a gets an auto-start row for the module key, so b is the one still to be
            // set.
            RF.Save(new AutoStartMenu { ModuleKey = "M" + _key, UserId = set.Id });
            // Neither user's code equals U plus the key exactly, yet b is found, so the lookup
            // matches this value as part of the code.
            var query = new CriteriaQuery(typeof(CYVIVO.Common.Users.User)) { [nameof(User.Code)] = "U" + _key };

            var users = AppRuntime.Service.Resolve<MenuController>().FindAutoStartUsers(query, "M" + _key);

            Assert.Equal(new[] { other.Id }, users.Select(u => u.Id).ToArray());
        }

        [Fact]
        public void The_roles_of_a_user_are_those_granted_to_the_user()
        {
            var (user, role) = this.UserInRole();

            Assert.Equal(new[] { role.Id }, Roles.GetRoleListByUserId(user.Id).Select(r => r.Id).ToArray());
        }

        [Fact]
        public void A_signature_command_is_allowed_when_a_role_allows_it_on_the_entity_type()
        {
            var role = this.NewRole();
            RF.Save(new PermissionAllow { RoleId = role.Id, ModuleKey = "M" + _key, ScopeKey = "S" + _key, OperationKey = "Approve", Platform = Platform.Wpf });
            var roleIds = new List<double> { role.Id };

            // Same role, scope and platform: only the operation key decides, Approve being allowed
            // and Delete not.
            Assert.True(Roles.GetPermissionAllowRoleBySign(roleIds, "S" + _key, "S" + _key, "Approve", Platform.Wpf));
            Assert.False(Roles.GetPermissionAllowRoleBySign(roleIds, "S" + _key, "S" + _key, "Delete", Platform.Wpf));
        }

        [Fact]
        public void The_allow_entries_of_an_operation_are_found_by_its_three_keys()
        {
            var role = this.NewRole();
            RF.Save(new PermissionAllow { RoleId = role.Id, ModuleKey = "M" + _key, ScopeKey = "S" + _key, OperationKey = "Edit", Platform = Platform.Wpf });

            var allows = Roles.GetPermissionAllowRoleBy("M" + _key, "S" + _key, "Edit");

            Assert.Equal(new[] { role.Id }, allows.Select(a => a.RoleId).ToArray());
            // An operation key with no allow row gives an empty result rather than null.
            Assert.Empty(Roles.GetPermissionAllowRoleBy("M" + _key, "S" + _key, "Other"));
        }

        [Fact]
        public void The_users_of_a_role_are_listed_by_the_role()
        {
            var (user, role) = this.UserInRole();

            // Lists the UserInRole links of the role; the only one is the link saved by the
            // helper.
            Assert.Equal(new[] { user.Id }, Roles.GetRoleUserByRoleId(role.Id, null, null).Select(p => p.UserId).ToArray());
        }

        [Fact]
        public void The_roles_granted_to_a_user_are_listed_by_the_user()
        {
            var (user, role) = this.UserInRole();

            Assert.Equal(new[] { role.Id }, Roles.GetRoleUserByUserId(user.Id, null, null).Select(p => p.RoleId).ToArray());
        }

        [Fact]
        public void The_user_groups_of_a_role_are_listed_by_the_role()
        {
            var role = this.NewRole();
            var group = new UserGroup { Code = "G" + _key, Name = "组" + _key };
            RF.Save(group);
            // The group is tied to the role only through this UserGroupInRole row, which the
            // lookup returns.
            RF.Save(new UserGroupInRole { UserGroupId = group.Id, RoleId = role.Id });

            Assert.Equal(new[] { group.Id }, Roles.GetUserGroupListByRoleId(role.Id, null, null).Select(p => p.UserGroupId).ToArray());
        }
    }
}
