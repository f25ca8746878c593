/*
 * Seeds two catalog types in the "SPC" database as an upgrade migration with an empty Down. One
 * type lists database kinds (Oracle, SQL Server) and the other lists eight control chart types.
 * Each type is looked up by code through CatalogController and created with all its entries only
 * when no type with that code exists, so a second run adds nothing. AppRuntime.InvOrg is given a
 * value before any lookup or save runs.
 */
using System.Linq;
using CYVIVO.Common.Algorithm;
using CYVIVO.Common.Catalogs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.Resources;
using CYVIVO.Services;

namespace CYVIVO.SPC.DbMigrations
{
	class _20181116_000000_InitSPC_DATABASE : ManualDbMigration
	{
		public override string DbSetting { get { return "SPC"; } }

		public override string Description { get { return "SPC数据库类型".L10N(); } }

		public override ManualMigrationType Type
		{
			get { return ManualMigrationType.Upgrade; }
		}

		protected override void Down()
		{

		}

		protected override void Up()
		{
			RunCode(db =>
			{
				// When AppRuntime.InvOrg has no value it is set to 1; an existing value is left as
				// it is.
				if (!AppRuntime.InvOrg.HasValue)
					AppRuntime.InvOrg = 1;
				var resolver = AppRuntime.Service;
				var c1 = resolver.Resolve<CatalogController>().GetCatalogTypeList().FirstOrDefault(p => p.Code == "SPC_DATABASE");
				// The check covers the whole type only: if "SPC_DATABASE" already exists with
				// fewer entries, the missing entries are not added.
				if (c1 == null)
				{
					c1 = new CatalogType { Code = "SPC_DATABASE", Name = "数据库类型", Description = "数据库类型" };
					c1.CatalogList.Add(new Catalog { Code = "Oracle", Name = "Oracle", Description = "Oracle" });
					c1.CatalogList.Add(new Catalog { Code = "SQLServer", Name = "SQL Server", Description = "SQL Server" });
					RepositoryFactory.Save(c1);
				}

				// Each lookup runs its own GetCatalogTypeList call, so the second check does not
				// depend on the first save.
				var c2 = resolver.Resolve<CatalogController>().GetCatalogTypeList().FirstOrDefault(p => p.Code == "SPC_CHART_TYPE");
				if (c2 == null)
				{
					c2 = new CatalogType { Code = "SPC_CHART_TYPE", Name = "控制图类型", Description = "控制图类型" };
					// These Code strings are the values ImportInputDataHandler compares
					// ControlChartRule.Type against, for example "np" and "C" in its quantity
					// check.
					c2.CatalogList.Add(new Catalog { Code = "Xbar-R", Name = "均值极差控制图(Xbar-R)", Description = "均值极差控制图(Xbar-R)" });
					c2.CatalogList.Add(new Catalog { Code = "Xbar-S", Name = "均值标准差控制图(Xbar-S)", Description = "均值标准差控制图(Xbar-S)" });
					c2.CatalogList.Add(new Catalog { Code = "Me-R", Name = "中值极差控制图(M-R)", Description = "中值极差控制图" });
					c2.CatalogList.Add(new Catalog { Code = "I-MR", Name = "单值移动极差控制图(I-MR)", Description = "单值移动极差控制图(I-MR)" });
					c2.CatalogList.Add(new Catalog { Code = "P", Name = "不合格品率控制图(P)", Description = "不合格品率控制图" });
					c2.CatalogList.Add(new Catalog { Code = "np", Name = "不合格品数控制图(np)", Description = "不合格品数控制图" });
					c2.CatalogList.Add(new Catalog { Code = "C", Name = "不合格数控制图(C)", Description = "不合格数控制图" });
					c2.CatalogList.Add(new Catalog { Code = "U", Name = "单位产品不合格数控制图(U)", Description = "单位产品不合格数控制图" });
					RepositoryFactory.Save(c2);
				}
			});
		}
	}
}
