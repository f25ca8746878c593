/*
 * Seeds a default password security policy in the platform-modules database as a manual data-init
 * migration, so later code that reads the policy finds a row. Up does its work through RunCode and
 * inserts a policy only when UserController reports none yet, which keeps reruns from adding a
 * second one. Down does nothing.
 */
using System;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using System.Data.Common;
using CYVIVO.Domain;
using CYVIVO.Security;
using CYVIVO.Rbac.Users;
using CYVIVO.Services;

namespace CYVIVO.Rbac.DbMigrations
{
    class _20180808_092322_InitPwdIntensity: ManualDbMigration
    {
        public override string DbSetting
        {
            get { return ConnectionStringNames.PlatformModules; }
        }

        public override string Description
        {
            get { return "添加用户密码强度配置（过期时间，密码长度等）"; }
        }

        public override ManualMigrationType Type
        {
            get { return ManualMigrationType.DataInit; }
        }

        protected override void Up()
        {
            this.RunCode(db =>
            {
                #region 初始化用户密码强度配置

                // The null check makes the step repeatable: an existing policy is left untouched,
                // whatever its values.
                if (AppRuntime.Service.Resolve<UserController>().GetSecurityPolicy() == null)
                {
                    var securityPolicy = new SecurityPolicy()
                    {
                        FailedPwdTimes = 3,
                        LockTime = 1,
                        PwdValidity = 365,
                        Length = 6,
                        NeetLetter = false,
                        CaseSensitivity = false,
                        NeetNumber = false,
                        NeetSymbol = false
                    };
                    // The id is assigned in code by GenerateId before Save, so the policy is
                    // persisted with its key already set.
                    securityPolicy.GenerateId();
                    RepositoryFactory.Save(securityPolicy);
                }

                #endregion
            });
        }

        protected override void Down()
        {
        }
    }
}
