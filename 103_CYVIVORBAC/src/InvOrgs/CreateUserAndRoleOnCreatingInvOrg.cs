/*
 * When an inventory organization is inserted, this sets up its administrator. It creates a user
 * and a matching employee under a free code, then an internal admin role, then the user-role and
 * user-organization links, and finally the number segments and the organization's init data. For
 * the whole sequence AppRuntime.InvOrg is switched to the new organization's code, and a finally
 * block restores it, so a failure part way through still hands the caller back its own value.
 * CreateAdmin must run first, because both link records point at the user it returns.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Rbac.Menus;
using System.ComponentModel;
using CYVIVO.Common.NumberRules;
using System.Security.Cryptography.X509Certificates;
using CYVIVO.Api;
using CYVIVO.Rbac.Roles;
using CYVIVO.Rbac.Users;
using CYVIVO.Common.Employees;
using CYVIVO.Security.Authentications;
using CYVIVO.Resources;

namespace CYVIVO.Rbac.InvOrgs
{
    [DisplayName("创建用户角色事件")]
    [Description("创建库存组织时创建相应组织的管理员用户和管理员角色")]
    public class CreateUserAndRoleOnCreatingInvOrg : OnSubmitted<InvOrg>
    {
        protected override void Invoke(InvOrg invOrg, EntitySubmittedEventArgs e)
        {
            // Updates and deletes pass through untouched, so the admin setup runs once, when the
            // organization is inserted.
            if (e.Action != SubmitAction.Insert)
            {
                return;
            }

            // Held so the finally block can put back whatever organization was current, including
            // null.
            int? curInvOrg = AppRuntime.InvOrg;

            try
            {
                //临时存储CurInvOrg
                AppRuntime.InvOrg = invOrg.Code;

                //创建管理员用户
                var admin = CreateAdmin(invOrg.Code);
                //创建管理员角色
                var adminRole = RoleController.CreateAdminRole();
                // Set before the save so the role is stored as internal; the UserInInvOrg link
                // saved below also carries IsInternal, which UserInInvOrgDeleteRule checks to
                // refuse deleting it.
                adminRole.IsInternal = true;

                RF.Save(adminRole);

                //授权用户角色
                RF.Save(new UserInRole()
                {
                    User = admin,
                    Role = adminRole,
                    IsInternal = true
                });
                //用户添加到库存组织
                RF.Save(new UserInInvOrg()
                {
                    User = admin,
                    InvOrg = invOrg,
                    IsInternal = true
                });

                //初始化编号段
                AppRuntime.Service.Resolve<NumberRuleController>().InitNumberSegment();
                // These run last, after the admin, role and links are saved, and still while
                // AppRuntime.InvOrg holds the new organization's code.
                AppRuntime.Service.Resolve<Common.InvOrg.IInvOrgInit>().InvOrgInitData();
            }
            finally
            {
                //还原临时存储的CurInvOrg
                AppRuntime.InvOrg = curInvOrg;
            }
        }

        private User CreateAdmin(int curInvOrg)
        {
            // Example: organization code 5 gives admin5. If a User or Employee already has that
            // code, the loop tries admin5_0, then admin5_1 and so on, because count is
            // post-incremented from 0.
            var tempName = $"admin{curInvOrg}";
            string adminName = tempName;
            var count = 0;

            var userExit = DB.Query<User>().Where(p => p.Code == adminName).FirstOrDefault();
            var employeeExit = DB.Query<Employee>().Where(p => p.Code == adminName).FirstOrDefault();

            // Both tables are checked because the chosen code is given to the user and to its
            // employee alike.
            while (userExit != null || employeeExit != null)
            {
                adminName = $"{tempName}_{count++}";
                userExit = DB.Query<User>().Where(p => p.Code == adminName).FirstOrDefault();
                employeeExit = DB.Query<Employee>().Where(p => p.Code == adminName).FirstOrDefault();
            }

            User admin = new User()
            {
                Code = adminName,
                State = State.Active,
                AuthenticateType = AuthenticateManager.Current.DefautlUniqueIdentifier,
            };
            // Ids are generated before either save so the user and the employee can hold each
            // other's id: the employee gets UserId here and the user gets EmployeeId below.
            admin.GenerateId();

            Employee employee = new Employee()
            {
                Code = adminName,
                Name = adminName,
                EmployeeStatus = EmployeeStatus.Valid,
                UserId = admin.Id
            };
            employee.GenerateId();

            admin.EmployeeId = employee.Id;

            RF.Save(admin);
            RF.Save(employee);

            // Records the new organization as this user's current organization.
            RF.Save(new UserData()
            {
                UserId = admin.Id,
                CurInvOrg = curInvOrg
            });

            return admin;
        }
    }
}
