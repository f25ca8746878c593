/*
 * When a category inspection standard is added, requires its Version to parse as a System.Version.
 * It must also be greater than the version of the highest standard the controller returns for the
 * same quality category, inspection type and customer.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.QMS.Standards;
using CYVIVO.Domain;
using System.ComponentModel;
using CYVIVO.QMS.Common;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.IQC.Standards
{
    /// <summary>
    /// 添加质量分类时的版本规则验证
    /// </summary>
    [DisplayName("添加分类检验标准时版本号规则验证")]
    [Description("新添加的检验标准版本必须大于当前最新版本号")]
    public class CategoryStandardVersionRule : EntityRule<CategoryInspectionStandard>
    {
        public CategoryStandardVersionRule()
        {
            Scope = EntityStatusScopes.Adding;
            ConnectToDataSource = true;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            CategoryInspectionStandard category = entity as CategoryInspectionStandard;
            // TryParse needs two to four numeric parts, so "1.0" or "2.1.3" parse while "1" fails
            // and stops the rule here.
            if (!System.Version.TryParse(category.Version, out System.Version currentVersion))
            {
                e.BrokenDescription = "新增的检验标准版本[{0}]格式不正确。参考格式如1.0".L10nFormat(category.Version);
                return;
            }

            CategoryInspectionStandard highestVersionCategory = AppRuntime.Service.Resolve<StandardsController>()
                .GetHighestCategoryVersionDoc(category.QualityCategoryId.Value, category.InspectionType.Value, category.CustomerId);
            // Parts compare as numbers, so 1.10 beats a stored 1.9; an equal version fails, and no
            // stored standard lets any parseable version pass.
            if (highestVersionCategory != null && currentVersion <= QmsCommonHelper.getVersion(highestVersionCategory.Version))
            {
                //不允许新加的版本低于现有最大版本
                e.BrokenDescription = "新添加的检验标准版本，必须大于当前最新版本号".L10N();
            }
        }
    }
}
