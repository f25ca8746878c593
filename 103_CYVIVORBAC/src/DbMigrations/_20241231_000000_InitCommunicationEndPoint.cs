/*
 * Seeds the platform database with one CommunicationEndPoint for each of the five listed catalogs
 * and skips catalogs that already have one, so rerunning adds no duplicates.
 */
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.NotificationService;

namespace CYVIVO.Rbac.DbMigrations
{
    /// <summary>
    /// 通知通道：RBAC 初始数据的默认通知类型按类别取这五个通道（邮件、系统消息、网关、微信、钉钉）
    /// </summary>
    public class _20241231_000000_InitCommunicationEndPoint : ManualDbMigration
    {
        public override string DbSetting
        {
            get { return ConnectionStringNames.PlatformModules; }
        }

        public override string Description
        {
            get { return "添加通知通道。"; }
        }

        public override ManualMigrationType Type
        {
            get { return ManualMigrationType.DataInit; }
        }

        protected override void Up()
        {
            this.RunCode(db =>
            {
                // 与 RBAC 初始数据相同的库存组织
                if (!AppRuntime.InvOrg.HasValue)
                {
                    AppRuntime.InvOrg = 1;
                }
                var repository = EntityRepository.Find<CommunicationEndPoint>();
                foreach (var catalog in new[] { "Email", "System", "Gateway", "WeChat", "DingTalk" })
                {
                    // The check runs per catalog, so a partly seeded table gets only the missing
                    // endpoints.
                    if (repository.Where(e => e.Catalog == catalog).FirstOrDefault() == null)
                    {
                        // Only Catalog is set, and the other endpoint fields keep their defaults.
                        RepositoryFactory.Save(new CommunicationEndPoint { Catalog = catalog });
                    }
                }
            });
        }
    }
}
