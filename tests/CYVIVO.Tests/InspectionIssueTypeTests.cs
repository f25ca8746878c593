using System;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.PQC.InspectionIssue;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 045 的巡检问题类型经它自己的控制器在 MariaDB 上按条件、排序与分页查询，保存、修改与删除
    /// </summary>
    [Collection("DataTests")]
    public class InspectionIssueTypeTests
    {
        public InspectionIssueTypeTests()
        {
            var cs = Environment.GetEnvironmentVariable("CYVIVO_TEST_DB");
            if (string.IsNullOrWhiteSpace(cs)) cs = "Server=127.0.0.1;Port=3306;Database=cyvivo_test;User ID=cyvivo;Password=cyvivo";
            DbSetting.SetSetting("master", cs);
            using (var db = DbAccesserFactory.Create("master"))
                db.ExecuteNonQuery("DROP TABLE IF EXISTS INSPECTION_ISSUE_TYPE");
            DbMigrationRunner.MigrateTables("master", new[] { typeof(InspectionIssueType) });
        }

        private static EntityList Find(string code, PagingInfo paging)
        {
            var criterial = new InspectionIssueTypeCriterial { Code = code, PagingInfo = paging };
            criterial.OrderInfoList.Add(new OrderInfo { Property = "Code", SortOrder = ListSortDirection.Descending });
            return AppRuntime.Service.Resolve<InspectionIssueTypeController>().GetInspectionIssueTypes(criterial);
        }

        [Fact]
        public void Types_are_saved_paged_by_a_condition_updated_and_deleted_through_the_controller()
        {
            foreach (var code in new[] { "PG-A1", "PG-A2", "PG-A3", "PG-A4", "PG-A5", "OTHER" })
                RF.Save(new InspectionIssueType { Code = code, Name = "问题" + code });

            var page = Find("PG-A", new PagingInfo(2, 2));
            Assert.Equal(new[] { "PG-A3", "PG-A2" }, page.Cast<InspectionIssueType>().Select(t => t.Code));
            Assert.Equal(5, page.TotalCount);

            var third = Find("PG-A3", new PagingInfo(1, 10)).Cast<InspectionIssueType>().Single();
            third.Name = "改过的";
            RF.Save(third);
            Assert.Equal("改过的", Find("PG-A3", new PagingInfo(1, 10)).Cast<InspectionIssueType>().Single().Name);

            third.PersistenceStatus = PersistenceStatus.Deleted;
            RF.Save(third);
            Assert.Equal(4, Find("PG-A", new PagingInfo(1, 10)).TotalCount);
        }

        [Fact]
        public void A_type_without_a_name_or_with_a_code_already_used_is_refused()
        {
            RF.Save(new InspectionIssueType { Code = "DUP-1", Name = "甲" });

            Assert.Throws<ValidationException>(() => RF.Save(new InspectionIssueType { Code = "DUP-2" }));
            Assert.Throws<ValidationException>(() => RF.Save(new InspectionIssueType { Code = "DUP-1", Name = "乙" }));
            Assert.Single(Find("DUP", new PagingInfo(1, 10)));
        }
    }
}
