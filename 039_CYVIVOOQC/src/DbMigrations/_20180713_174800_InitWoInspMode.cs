/*
 * Initialization migration on the OQC connection that seeds one catalog type, keyed by
 * CatalogType, with three child catalogs pairing work order kinds with inspection modes. Down is
 * empty, so nothing is undone.
 */
using CYVIVO.Common.Catalogs;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;

namespace CYVIVO.OQC.DbMigrations
{
    internal class _20180713_174800_InitWoInspMode : ManualDbMigration
    {
        private const string CatalogType = "WO_INSP_MODE";
        public override string DbSetting => OqcEntityDataProvider.ConnectionStringName;

        public override string Description => "IQC检验初始数据。";

        public override ManualMigrationType Type => ManualMigrationType.Initialization;

        protected override void Down()
        {
        }

        protected override void Up()
        {
            RunCode(db =>
           {
               // Sets AppRuntime.InvOrg to 1 only when it has no value, and leaves an existing
               // value as it is.
               if (!AppRuntime.InvOrg.HasValue)
                   AppRuntime.InvOrg = 1;

               var model = this.Resolve<CatalogController>().GetCatalogTypeList().FirstOrDefault(p => p.Code == CatalogType);
               // Creates the type only when no type with this code exists, so a rerun adds no
               // duplicate.
               if (model == null)
               {
                   var type = new CatalogType
                   {
                       Code = CatalogType,
                       Name = "工单报检方式",
                       Description = "工单类型--检验方式"
                   };
                   type.CatalogList.Add(new Catalog { Code = "量产", Name = "正常", Description = "量产工单--正常检验方式" });
                   type.CatalogList.Add(new Catalog { Code = "试产", Name = "试产", Description = "试产工单--试产检验方式" });
                   type.CatalogList.Add(new Catalog { Code = "返修", Name = "返工", Description = "返修工单--返工检验方式" });
                   // One save stores the type together with the three catalogs added to its list
                   // above.
                   RepositoryFactory.Save(type);
               }
           });
        }
    }
}
