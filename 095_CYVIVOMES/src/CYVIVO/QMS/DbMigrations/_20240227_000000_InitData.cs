/*
 * Manual migration for the "MES" database setting that runs code instead of a script. Up makes
 * sure AppRuntime.InvOrg has a value, then seeds the QUALITY_DESC catalog type with two child
 * catalogs if that type is not already there. Down is empty, so rolling back leaves any seeded
 * rows in place.
 */
using System;
using System.Linq;

using CYVIVO.Common.Catalogs;
using CYVIVO.Domain;

namespace CYVIVO.QMS.DbMigrations
{
    class _20240227_000000_InitData: CYVIVO.Data.DbMigration.ManualDbMigration
    {
        public override string DbSetting
        {
            get
            {
                return "MES";
            }
        }

        public override string Description
        {
            get
            {
                return "添加 质量描述的初始数据。".L10N();
            }
        }

        public override CYVIVO.Data.DbMigration.ManualMigrationType Type
        {
            get
            {
                return CYVIVO.Data.DbMigration.ManualMigrationType.RunCode;
            }
        }

        protected override void Down()
        {
        }

        protected override void Up()
        {
            base.RunCode((db) =>
            {
                // InvOrg is defaulted to 1 only when it has no value, and this happens before
                // InitcatelogType reads and saves catalogs; an existing value is kept.
                if (!AppRuntime.InvOrg.HasValue)
                    AppRuntime.InvOrg = 1;
                InitcatelogType();
            });
        }

        private void InitcatelogType()
        {
            var cts = AppRuntime.Service.Resolve<CYVIVO.Common.Catalogs.CatalogController>();
            var catatypes = cts.GetCatalogTypeList();
            // Lookup by code makes the seed repeatable: a second run finds QUALITY_DESC and saves
            // nothing. An existing type is never updated, even if it lacks the two children.
            var catatype = catatypes.FirstOrDefault(p => p.Code == "QUALITY_DESC");
            if (catatype == null)
            {
                catatype = new CatalogType()
                {
                    Code = "QUALITY_DESC",
                    Name = "质量描述",
                    Description = "质量描述"
                };
                catatype.CatalogList.Add(new Catalog() { Code = "色差", Name = "色差" });
                catatype.CatalogList.Add(new Catalog() { Code = "形状", Name = "形状" });
                RepositoryFactory.Save(catatype);
            }
        }
    }
}
