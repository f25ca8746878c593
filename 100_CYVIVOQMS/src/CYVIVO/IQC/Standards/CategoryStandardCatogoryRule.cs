/*
 * When a category inspection standard is added, requires its quality category to exist. It must
 * also appear among the categories GetItemSmallCategory returns for CategoryType.QualityCategory.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.QMS.Standards;
using CYVIVO.Domain;
using System.ComponentModel;
using CYVIVO.QMS.Common;
using CYVIVO.Items.Items;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Items;
using System.Linq;

namespace CYVIVO.IQC.Standards
{
    /// <summary>
    /// 添加质量分类时的质量分类规则验证
    /// </summary>
    [DisplayName("添加分类检验标准时质量分类规则验证")]
    [Description("新添加的检验标准质量分类必须为已存在的最低层级")]
    public class CategoryStandardCatogoryRule : EntityRule<CategoryInspectionStandard>
    {
        public CategoryStandardCatogoryRule()
        {
            Scope = EntityStatusScopes.Adding;
            ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            CategoryInspectionStandard categoryInspection = entity as CategoryInspectionStandard;

            // The not-found branch returns at once, so the membership check below runs only for a
            // category that was found.
            var qualityCategory = categoryInspection.QualityCategoryId.GetById<ItemCategory>();
            if(qualityCategory == null)
            {
                e.BrokenDescription = "质量分类不存在。".L10N();
                return;
            }
            // The other three arguments are passed as default. The standard fails unless its
            // QualityCategoryId equals the Id of some returned category, and the message shows
            // that category's Code.
            var smallCategorys = AppRuntime.Service.Resolve<ItemController>().GetItemSmallCategory(CategoryType.QualityCategory, default, default, default);
            if (!smallCategorys.Any(p=> p.Id == categoryInspection.QualityCategoryId))
            {
                e.BrokenDescription = "质量分类[{0}]不是最低层级。".L10nFormat(categoryInspection.QualityCategory.Code);
                return;
            }
        }
    }
}
