/*
 * Seeds the order-type catalog as a data-generating manual migration on the APS core connection.
 * Up collects four order-type codes with their Chinese labels. It makes sure an inventory
 * organisation is set. Then, only when no catalog type with the ORDER_TYPE constant code exists
 * yet, it saves a new type holding one catalog entry per code. Running it against a database that
 * already has the type saves nothing.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Data.DbMigration;
using CYVIVO;
using CYVIVO.Common;
using CYVIVO.Common.Catalogs;
using CYVIVO.Domain;

namespace CYVIVO.APS.ProductionOrders.DbMigrations
{
    /// <summary>
    /// 添加订单类型
    /// </summary>
    public class _20220705_000000_InitOrderTypeData : ManualDbMigration
    {
        public override string DbSetting => ApsCoreEntityDataProvider.ConnectionStringName;

        public override string Description => "添加订单类型初始数据。";
        public override ManualMigrationType Type => ManualMigrationType.DataGenerated;
        /// <summary>
        /// Down is empty, so reverting this migration leaves the seeded catalog in place.
        /// </summary>
        protected override void Down()
        {

        }
        protected override void Up()
        {
            RunCode(db =>
            {
                var codeDic = new Dictionary<string, string>();
                #region 创建订单类型数据

                codeDic.Add("Ordinary", "普通");
                codeDic.Add("ExpressDelivery", "快件");
                codeDic.Add("Develop", "研发");
                codeDic.Add("DevelopExpress", "研发快件");  

                #endregion
                #region 库存组织

                // A null or zero inventory organisation is replaced by 1 before the catalog is
                // checked or saved.
                if (AppRuntime.InvOrg == null || AppRuntime.InvOrg == 0)
                {
                    AppRuntime.InvOrg = 1;
                }

                #endregion

                #region 枚举字典

                if (AppRuntime.Service.Resolve<CatalogController>().GetCatalogType(ApsConstants.GetConst("ORDER_TYPE")) == null)
                {
                    var catelogType = new CatalogType()
                    {
                        Code = ApsConstants.GetConst("ORDER_TYPE"),
                        Name = "订单类型".L10N(),
                        Description = "订单类型".L10N()
                    };
                    codeDic.ForEach(p =>
                    {
                        // Each entry takes the dictionary key as Code and the label as both Name
                        // and Description, without the L10N call used for the type's own name.
                        catelogType.CatalogList.Add(new Catalog()
                        {
                            Code = p.Key,
                            Name = p.Value,
                            Description = p.Value
                        });
                    });
                    RepositoryFactory.Save(catelogType);
                }

                #endregion

            });
        }
    }
}
