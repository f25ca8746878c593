/*
 * Seeds a dedicated WCS login account in the WMS database, once per inventory organization. The
 * account consists of a user and a linked employee, a security record holding a hashed initial
 * password, the user's default inventory organization data and its membership in that
 * organization. All writes happen inside one transaction opened with the WMS setting and are
 * committed by the final Complete call. If a user with the derived code already exists, the
 * migration returns without writing anything, so rerunning it adds nothing.
 */
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Utils.Security;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory;
using CYVIVO.Packages;
using CYVIVO.Resources.Employees;
using CYVIVO.Rbac.Menus;
using CYVIVO.Rbac.InvOrgs;
using CYVIVO.Rbac.Roles;
using CYVIVO.Rbac.Users;
using CYVIVO.Security;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Stations;
using System;
using System.Linq;
using System.Data;
using CYVIVO.Equipments;
using InvOrg = CYVIVO.Rbac.InvOrgs.InvOrg;

namespace CYVIVO.WCS.DbMigrations
{
    public class _20220620_164101_WCS : ManualDbMigration
    {
        /// <summary>
        /// 数据库配置
        /// </summary>
        public override string DbSetting
        {
            get { return "WMS"; }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public override string Description
        {
            get { return "WCS初始化"; }
        }

        /// <summary>
        /// 迁移类型
        /// </summary>
        public override ManualMigrationType Type
        {
            get { return ManualMigrationType.Data; }
        }

        /// <summary>
        /// Down
        /// </summary>
        protected override void Down()
        {
        }

        /// <summary>
        /// Up
        /// </summary>
        protected override void Up()
        {
            RunCode(db =>
            {
                // When no inventory organization is set, the seed falls back to organization 1.
                // That value also determines the user code, for example WCS_1.
                if (!AppRuntime.InvOrg.HasValue)
                {
                    AppRuntime.InvOrg = 1;
                }
                using (var tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
                {

                    string userCode = "WCS_" + AppRuntime.InvOrg.ToString();
                    var user = AppRuntime.Service.Resolve<UserController>().GetUserByCode(userCode);
                    if (user != null)
                    {
                        // Leaving here without Complete writes nothing, because up to this point
                        // the code has only read data.
                        return;//已经有过数据了
                    }
                    // Both ids are generated before either entity is saved, so the user and the
                    // employee can reference each other.
                    user = new User();
                    user.GenerateId();
                    var e = new Employee();
                    e.GenerateId();
                    user.Code = "WCS_" + AppRuntime.InvOrg.ToString();
                    user.State = State.Enabled;
                    user.AuthenticateType = "Native";
                    user.EmployeeId = e.Id;//一个用户，关联一个员工
                    e.Code = user.Code;
                    e.Name = "WCS登录账号";
                    e.UserId = user.Id;
                    e.EmployeeStatus = EmployeeStatus.Item00;
                    RepositoryFactory.Save(user);
                    RepositoryFactory.Save(e);

                    var security = new UserSecurity();
                    security.UserId = user.Id;
                    // Only the MD5 hash of the fixed initial password is stored.
                    security.Password = "123456".MD5();
                    security.ChangePwdNextTime = false;
                    RepositoryFactory.Save(security);//初始密码

                    DB.Update<UserSecurity>()
                        .Set(t => t.ChangePwdNextTime, false)
                        .Where(t => t.UserId == user.Id)
                        .Execute();



                    //4) 给当前WCS账号关联一个默认登录组织，库存组织
                    var data = new UserData();
                    data.UserId = user.Id;
                    data.CurInvOrg = AppRuntime.InvOrg.Value;
                    RepositoryFactory.Save(data);

                    // The organization is looked up by the same AppRuntime.InvOrg value that was
                    // stored in CurInvOrg, so both records point to one organization.
                    InvOrg org = AppRuntime.Service.Resolve<InvOrgController>().GetByCode(AppRuntime.InvOrg.Value);
                    UserInInvOrg u = new UserInInvOrg() { InvOrg = org, User = user, IsInternal = true };

                    RepositoryFactory.Save(u);
                    // Marks the scope complete so that the saves above are committed.
                    tran.Complete();
                }
            });
        }
    }
}
