/*
 * Seeds QMS reference data as a manual data migration on the QMS connection: a QMS_CATEGORY
 * catalog type with four catalogs, the GB/T2828.1-2012 standard type, and a default sampling plan
 * tied to that standard type. Up runs both seeding steps inside RunCode. Each step first looks its
 * record up and saves only when nothing is found, so a rerun adds no duplicates.
 */
using System;
using System.Linq;
using CYVIVO.Common.Catalogs;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.QMS.DebugNotices;
using CYVIVO.QMS.SamplingPlans;

namespace CYVIVO.QMS.DbMigrations
{
    /// <summary>
    /// 增加 检验类别、标准类型、抽样方案的初始数据。
    /// </summary>
    internal class _20220608_000000_InitData : ManualDbMigration
    {
        public override string DbSetting
        {
            get { return QmsEntityDataProvider.ConnectionStringName; }
        }

        public override string Description
        {
            get { return "添加 检验类别、标准类型、抽样方案的初始数据。".L10N(); }
        }

        public override ManualMigrationType Type => ManualMigrationType.Data;
        protected override void Down()
        {
        }

        protected override void Up()
        {
            RunCode((db) =>
            {
                // InvOrg is assigned only when it is null, so a value already set in AppRuntime is
                // kept for the seeding calls below.
                if (AppRuntime.InvOrg == null) AppRuntime.InvOrg = 1;

                InitcatelogType();
                InitStandardType();

            });
        }

        private void InitcatelogType()
        {
            // Matches by code over the whole catalog type list; the four catalogs are attached to
            // the new type and saved with it in one Save call.
            var isExist = Service.Resolve<CatalogController>().GetCatalogTypeList().FirstOrDefault(p => p.Code == "QMS_CATEGORY");
            if (isExist == null)
            {
                var insert = new CatalogType() { Code = "QMS_CATEGORY", Name = "检验类别", Description = "检验类别" };
                insert.CatalogList.Add(new Catalog() { Code = "外观", Name = "外观" });
                insert.CatalogList.Add(new Catalog() { Code = "结构", Name = "结构" });
                insert.CatalogList.Add(new Catalog() { Code = "性能", Name = "性能" });
                insert.CatalogList.Add(new Catalog() { Code = "安装", Name = "安装" });
                RepositoryFactory.Save(insert);
            }
        }

        private void InitStandardType()
        {
            // The sampling plan step runs only when the standard type is new; if the standard type
            // already exists, sampling plans are not checked.
            var isExist = Service.Resolve<SamplingPlanController>().GetStandardType("GB/T2828.1-2012");
            if (isExist == null)
            {
                var insert = new StandardType() { Code = "GB/T2828.1-2012", Name = "GB/T2828.1-2012", Description = "GB/T2828.1-2012" };
                // Saved before InitSamplingPlan, which takes insert.Id as the plan's
                // StandardTypeId.
                RepositoryFactory.Save(insert);

                //初始化默认抽样计划
                InitSamplingPlan(insert.Id);
            }
        }

        private void InitSamplingPlan(double standardTypeId)
        {
            // Looks up by standard type id rather than by plan code, so any plan already linked to
            // that standard type blocks the insert.
            var isExist = Service.Resolve<SamplingPlanController>().GetSamplingPlan(standardTypeId);
            if (isExist == null)
            {
                var insert = new SamplingPlan() { Code="GB2828-2012",Description= "GB2828-2012" ,StandardTypeId = standardTypeId };
                RepositoryFactory.Save(insert);
            }
        }
    }
}
