/*
 * Adds a catalog type with code ROHS_LEVEL holding three catalog entries, as a manual migration
 * against the WMS database. Up does its work inside RunCode: it makes sure an inventory
 * organization is set and looks the type up through CatalogController. Only when no type with that
 * code exists does it build the type with R01, R02 and R03 and save it. Down is empty, so a
 * rollback leaves the data in place.
 */
using CYVIVO.Common;
using CYVIVO.Common.Catalogs;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.DbMigrations
{
    /// <summary>
    /// 添加编码类型
    /// </summary>
    public class _20180727_200001_InitCatalogType : ManualDbMigration
    {
        /// <summary>
        /// 链接字符串
        /// </summary>
        public override string DbSetting => "WMS";

        /// <summary>
        /// 描述
        /// </summary>
        public override string Description => "添加快码类型：RoHS等级";

        /// <summary>
        /// 类型
        /// </summary>
        public override ManualMigrationType Type => ManualMigrationType.Custom;

        /// <summary>
        /// 回滚
        /// </summary>
        protected override void Down()
        {
        }

        /// <summary>
        /// 更新
        /// </summary>
        protected override void Up()
        {          
            RunCode(db =>
            {
                var dic = new Dictionary<string, string>();
                dic.Add("R01", "A级"); dic.Add("R02", "B级");
                dic.Add("R03", "非RoHS");
                #region 添加类型
                // A null InvOrg is replaced by 1 before the catalog service is used, and it stays
                // 1 after this migration.
                if (AppRuntime.InvOrg == null)
                    AppRuntime.InvOrg = 1;
                // Matching on Code makes reruns harmless: if ROHS_LEVEL already exists, nothing is
                // added or changed, even if its entries differ from dic.
                var type = AppRuntime.GetService<CatalogController>().GetCatalogTypeList().FirstOrDefault(p => p.Code == "ROHS_LEVEL");
                if (type == null)
                {
                    type = new CatalogType
                    {
                        Code = "ROHS_LEVEL",
                        Name = "RoHS等级",
                        Description = "RoHS等级"
                    };
                    // Each dictionary pair becomes one Catalog, with the key as its code and the
                    // value as both its name and description; for example, R03 gets 非RoHS for
                    // both.
                    dic.ForEach(p =>
                    {
                        type.CatalogList.Add(new Catalog
                        {
                            Code = p.Key,
                            Name = p.Value,
                            Description = p.Value,
                        });
                    });
                    RepositoryFactory.Save(type);
                }
                #endregion
            });
        }
    }
}
