/*
 * Manual patch migration, run on the MES connection, that seeds the e-approval document-number
 * catalog. It makes sure a catalog type with the document code exists, creating it if needed, and
 * adds three default catalog entries only when that type has none. Down is empty, so the seed data
 * is not removed.
 */
using System;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Items;
using CYVIVO.Security;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Common.Catalogs;
using CYVIVO.EApproval;
using CYVIVO.EApproval.Common;
using CYVIVO.Common.Configs;

namespace CYVIVO.QMS.DbMigrations
{
    internal class _20230821_000000_InitData : ManualDbMigration
    {
        public override string DbSetting => EApprovalEntityDataProvider.ConnectionStringName;

        public override string Description => "添加 电子批业务表单、电子批表单数据源、电子批文档编号的初始数据。".L10N();

        public override ManualMigrationType Type => ManualMigrationType.Patch;

        protected override void Down()
        {
 
        }

        protected override void Up()
        {
            RunCode(db =>
            {
                // Makes sure AppRuntime.InvOrg has a value before anything is saved, setting it to
                // 1 only when it is unset.
                if (!AppRuntime.InvOrg.HasValue)
                    AppRuntime.InvOrg = 1;

                InitEApprovalDocument();
            });
        }

        private void InitEApprovalDocument()
        {
            var controller = AppRuntime.Service.Resolve<CatalogController>();
            // Looks up the catalog type by the document code so that rerunning the migration does
            // not create a second type.
            var type = controller.GetCatalogTypeList().FirstOrDefault(p => p.Code == EApprovalCommon.CatalogEApprovalDocument);
            if (type == null)
            {
                var entity_type = new CatalogType() { Code = EApprovalCommon.CatalogEApprovalDocument, Name = "电子批文档编号", Description = "电子批文档编号" };
                RepositoryFactory.Save(entity_type);
                // Reuses the saved entity so its Id can be assigned to the catalog rows below.
                type = entity_type;
            }

            var catalogs = controller.GetCatalogList(EApprovalCommon.CatalogEApprovalDocument);
            // Seeds only when the type has no catalogs at all; if any entry already exists, none
            // of the three defaults is added.
            if (catalogs.IsNullOrEmpty())
            {
                var list = new EntityList<Catalog>(){
                    new Catalog()
                    {
                        Code = "领料单",
                        Name = "SO_001",
                        CatalogTypeId=type.Id
                    },
                    new Catalog()
                    {
                        Code = "流转卡",
                        Name = "FC_001",
                        CatalogTypeId=type.Id
                    },
                    new Catalog()
                    {
                        Code = "成品放行记录表",
                        Name = "EVTATRO/QR-QA-088/C",
                        CatalogTypeId=type.Id
                    },
                };

                // Saves the three entries as one list, each linked to the type through
                // CatalogTypeId.
                RepositoryFactory.Save(list);
            }

        }

    }
}
