/*
 * Blocks deleting a quality category while StandardsController reports any category inspection
 * standard that references its Id.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.QMS.Standards;
using CYVIVO.Domain;
using System.ComponentModel;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.IQC.Standards
{
    /// <summary>
    /// 质量分类被引用不能删除
    /// </summary>
    [DisplayName("质量分类删除验证规则")]
    [Description("关联质量分类不能删除")]
    public class QualityCategoryNoReferenceStandardsRule : EntityRule<ItemCategory>
    {
        public QualityCategoryNoReferenceStandardsRule()
        {
            Scope = EntityStatusScopes.Deleted;
            this.ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ItemCategory category = entity as ItemCategory;
            // Only the Count of the returned collection is tested: zero references lets the
            // deletion go ahead, one or more blocks it.
            if (AppRuntime.Service.Resolve<StandardsController>().CategoryInspectionStandardHasQuality(category.Id).Count > 0)
                e.BrokenDescription = "不能删除，质量分类被分类检验标准引用".L10N();
        }
    }
}
