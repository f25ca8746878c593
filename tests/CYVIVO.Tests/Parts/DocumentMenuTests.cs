/*
 * Saving a Report twice under two names must leave exactly one ModuleConfig menu entry for its
 * display URL, and that entry must carry the newer name. Tables for all mapped entity types are
 * migrated once per process through a Lazy, and each test sets a principal before saving.
 */
using System;
using System.Linq;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Mda.Metadatas.Modules;
using CYVIVO.ReportServerCore.Documents;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 018 的文档同步模块：保存报表文档时同步其菜单项
    /// </summary>
    [Collection("DataTests")]
    public class DocumentMenuTests
    {
        /// <summary>
        /// The Lazy makes the full migration run once, however many test instances xUnit creates;
        /// its value itself is never used.
        /// </summary>
        private static readonly Lazy<bool> _tables = new Lazy<bool>(() =>
        {
            PartTables.Migrate();
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes());
            return true;
        });

        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);

        public DocumentMenuTests()
        {
            _ = _tables.Value;
            AppRuntime.Principal = new DataPortalPrincipal(1, 1, "tester");
        }

        [Fact]
        public void Renaming_a_report_renames_its_menu_entry()
        {
            var report = new Report { Name = "A" + _key };
            RF.Save(report);
            report.Name = "B" + _key;
            RF.Save(report);

            // The menu is found by its custom URL, which ends with the report id; Assert.Single
            // also proves the rename did not add a second entry.
            var url = "http://#domainName#/Modules/Reports/Display/" + report.Id;
            var menu = Assert.Single(DB.Query<ModuleConfig>().Where(p => p.CustomUrl == url).ToList());
            Assert.Equal((DocumentController.ModuleKeyLabel + "B" + _key, "B" + _key), (menu.Key, menu.Label));
        }
    }
}
