/*
 * Manual database migration, run on the APS core connection, that seeds the TECH_PARAM_CATEGORY
 * catalog type with three entries whose codes are 001, 002 and 003. Up does its work inside
 * RunCode. It looks up the catalog type by code and builds and saves a new type with its entries
 * only when that lookup returns null. Running it again therefore leaves an existing type and its
 * entries unchanged. Down does nothing.
 */
using CYVIVO.Common.Catalogs;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.ProcessTechs.DbMigrations
{
    public class _20221229_235959_InitTechParamCategoryData : ManualDbMigration
    {
        public override string DbSetting => ApsCoreEntityDataProvider.ConnectionStringName;

        public override string Description => "添加工艺参数分类初始数据。";

        public override ManualMigrationType Type => ManualMigrationType.Execute;

        protected override void Down() { }

        protected override void Up()
        {
            RunCode(db => {

                var categoryDic = new Dictionary<string, string>();
                categoryDic.Add("001", "A分类");
                categoryDic.Add("002", "B分类");
                categoryDic.Add("003", "C分类");
                // AppRuntime.InvOrg is set to 1 only when it has no value, before the catalog
                // lookup. The value stays set after this code returns.
                if (!AppRuntime.InvOrg.HasValue)
                {
                    AppRuntime.InvOrg = 1;
                }
                var catalogType = AppRuntime.Service.Resolve<CatalogController>().GetCatalogType("TECH_PARAM_CATEGORY");

                if (catalogType == null)
                {
                    var catelogType = new CatalogType
                    {
                        Code = "TECH_PARAM_CATEGORY".L10N(),
                        Name = "工艺参数分类".L10N(),
                        Description = "工艺参数分类".L10N(),
                    };
                    categoryDic.ForEach(p => {
                        catelogType.CatalogList.Add(new Catalog { Code = p.Key, Name = p.Value, Description = p.Value });
                    });
                    RepositoryFactory.Save(catelogType);
                }
            });
        }
    }
}
