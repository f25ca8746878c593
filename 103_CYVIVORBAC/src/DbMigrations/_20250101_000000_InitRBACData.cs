/*
 * Seeds the RBAC store with its starting data: a built-in administrator account and its related
 * records, inventory organization 1, and five notification types tied to existing communication
 * endpoints. The account block runs only while no Role exists, and it runs inside one transaction
 * scope, so it is stored whole or not at all. The notification types are saved afterwards, outside
 * that check and that scope. The endpoint lookups expect each catalog to exist exactly once.
 */
namespace CYVIVO.Rbac.DbMigrations {
    using CYVIVO.Common.Employees;
    using CYVIVO.Data;
    using CYVIVO.Data.DbMigration;
    using CYVIVO.Domain;
    using CYVIVO.NotificationService;
    using CYVIVO.Rbac.InvOrgs;
    using CYVIVO.Rbac.Roles;
    using CYVIVO.Rbac.Users;
    using CYVIVO.Resources;
    using CYVIVO.Security;
    using InvOrg = CYVIVO.Rbac.InvOrgs.InvOrg;
    using System.Linq;

    public class _20250101_000000_InitRBACData : ManualDbMigration {
        public override string DbSetting {
            get {
                return ConnectionStringNames.PlatformModules;
            }
        }

        public override string Description {
            get {
                return "添加 RBAC 库中的初始数据。";
            }
        }

        public override ManualMigrationType Type {
            get {
                return ManualMigrationType.DataInit;
            }
        }

        protected override void Up() {
            this.RunCode(db => {
                int InvOrgCode = 1;
                // Gives the runtime a current inventory organization of 1 when none is set. This
                // is the same code that the built-in organization and the admin's UserData get
                // below.
                if (!AppRuntime.InvOrg.HasValue) {
                    AppRuntime.InvOrg = InvOrgCode;
                }

                var roleRepository = RepositoryFactory.Find<Role>();
                // An empty role table is taken as a fresh database; once any role exists, the
                // whole admin block is skipped.
                if (!roleRepository.GetAll().Any()) {
                    using (var scope = DbAccesserFactory.TransactionScope(roleRepository)) {
                        // Both ids are generated before either save, so the user and the employee
                        // can point at each other through EmployeeId and UserId in a single pass.
                        var user = new User();
                        user.GenerateId();
                        var employee = new Employee();
                        employee.GenerateId();

                        user.Code = "SysAdmin";
                        user.State = State.Enabled;
                        user.AuthenticateType = "Native";
                        user.EmployeeId = employee.Id;

                        employee.Code = user.Code;
                        employee.Name = "系统内置管理员";
                        employee.UserId = user.Id;
                        employee.EmployeeStatus = EmployeeStatus.OnTheJob;

                        RepositoryFactory.Save(user);
                        RepositoryFactory.Save(employee);

                        // Stores the MD5 hash of the initial password from CryptographyHelper, not
                        // the plain text.
                        RepositoryFactory.Save(new UserSecurity {
                            UserId = user.Id,
                            Password = CryptographyHelper.MD5("123456")
                        });

                        RepositoryFactory.Save(new UserData {
                            UserId = user.Id,
                            CurInvOrg = InvOrgCode
                        });

                        //初始化内置的库存组织
                        InvOrg invOrg = new InvOrg();
                        invOrg.Code = InvOrgCode;
                        invOrg.Name = "CYVIVO";
                        RepositoryFactory.Save(invOrg);

                        // Links the admin to the new organization as an internal relation, using
                        // the entity references rather than raw ids.
                        RepositoryFactory.Save(new UserInInvOrg() { InvOrg = invOrg, User = user, IsInternal = true });

                        // CreateOrGetAdminRole returns the admin role whether or not it already
                        // existed. The role is flagged internal and saved before the UserInRole
                        // link that refers to it.
                        var role = AppRuntime.Service.Resolve<RoleController>().CreateOrGetAdminRole();
                        role.IsInternal = true;
                        RepositoryFactory.Save(role);
                        RepositoryFactory.Save(new UserInRole {
                            User = user,
                            Role = role,
                            IsInternal = true
                        });

                        // Without Complete, the scope ends uncommitted and none of the records
                        // above are kept.
                        scope.Complete();
                    }
                }

                #region 增加默认通知类型
                // Single throws when no endpoint, or more than one, has this catalog, which stops
                // the migration before any notification type is saved.
                var emailService = EntityRepository.Find<CommunicationEndPoint>().Single(e => e.Catalog == "Email");
                var messageService = EntityRepository.Find<CommunicationEndPoint>().Single(e => e.Catalog == "System");
                var cardService = EntityRepository.Find<CommunicationEndPoint>().Single(e => e.Catalog == "Gateway");
                var WeChatService = EntityRepository.Find<CommunicationEndPoint>().Single(e => e.Catalog == "WeChat");
                var DingService = EntityRepository.Find<CommunicationEndPoint>().Single(e => e.Catalog == "DingTalk");

                // Each notify type binds a code to one endpoint through its Id; for example,
                // MDA_IMPORTANT is routed to the Email endpoint.
                RepositoryFactory.Save(new NotifyType
                {
                    Code = "MDA_NORMAIL",
                    Name = "普通消息",
                    ServiceId = messageService.Id
                });
                RepositoryFactory.Save(new NotifyType
                {
                    Code = "MDA_IMPORTANT",
                    Name = "重要消息",
                    ServiceId = emailService.Id
                });
                RepositoryFactory.Save(new NotifyType
                {
                    Code = "MDA_BULLIB",
                    Name = "公告消息",
                    ServiceId = cardService.Id
                });
                RepositoryFactory.Save(new NotifyType
                {
                    Code = "MDA_WeChat",
                    Name = "微信通知",
                    ServiceId = WeChatService.Id
                });
                RepositoryFactory.Save(new NotifyType
                {
                    Code = "MDA_DING",
                    Name = "钉钉通知",
                    ServiceId = DingService.Id
                });
                #endregion
            });
        }

        protected override void Down() {
        }
    }
}
