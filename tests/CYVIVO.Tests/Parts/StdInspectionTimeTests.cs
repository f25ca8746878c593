/*
 * Tests the standard inspection time view. It saves a quality category, a setting that points at
 * it, and a setting with no category. It then checks that the view returns the first setting with
 * the category's code and name, and leaves out the second.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.QMS.InspectionGroups;
using CYVIVO.QMS.StdInspectionTimeSettings;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 100 的标准检验时间视图：设置按质量分类引用内联（查询语法映射的视图），带出分类编码名称；没有分类的设置不在视图中
    /// </summary>
    [Collection("DataTests")]
    public class StdInspectionTimeTests
    {
        [Fact]
        public void The_view_lists_each_setting_with_its_quality_category_and_leaves_out_one_without_category()
        {
            // The tables are migrated inside the test, because this is the only test in the class.
            PartTables.Migrate(typeof(StandardInspectionTime), typeof(QualityCategory));
            var code = "QC-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var category = new QualityCategory { Code = code, Name = "草丝" };
            RF.Save(category);
            var setting = new StandardInspectionTime { QualityCategoryId = category.Id, ConfigInspetionTime = 2.5m };
            RF.Save(setting);
            // This setting has no QualityCategoryId, so it has no category to join to.
            var orphan = new StandardInspectionTime { ConfigInspetionTime = 9m };
            RF.Save(orphan);

            var list = AppRuntime.Service.Resolve<InspectionGroupController>().GetStdInspectionTimeViewModelList();

            // Assert.Single with a predicate fails if the setting appears twice, so the join must
            // not repeat rows.
            var row = Assert.Single(list, v => v.Id == setting.Id);
            Assert.Equal(code, row.Code);
            Assert.Equal("草丝", row.Name);
            Assert.Equal(category.Id, row.QualityCategoryId);
            Assert.Equal(2.5m, row.ConfigInspetionTime);
            // The setting without a category must be absent, which is what an inner join on the
            // category gives.
            Assert.DoesNotContain(list, v => v.Id == orphan.Id);
        }
    }
}
