/*
 * Rejects a category inspection detail marked RecurInsp when its parent category standard's
 * inspection type is neither IncomingInspection nor Purchased. The message names that type's
 * label.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Standards;
using CYVIVO.QMS.Common;
using CYVIVO.Services;
using CYVIVO.Core.Inspections;
using System.ComponentModel;

namespace CYVIVO.IQC.Standards
{
    /// <summary>
    /// 分类检验项目明细单据类型与周检验证规则
    /// </summary>
    [DisplayName("分类检验项目周期检与单据类型验证规则")]
    [Description("只有来料检验和成品检验可以维护分类周期检项目")]
    public class CategoryInspDetailBillTypeRecurRule : EntityRule<CategoryInspectionDetail>
    {
        public CategoryInspDetailBillTypeRecurRule()
        {
            // Scoped to the Persisting and Updated statuses, so the check applies on those
            // statuses rather than on Adding.
            Scope = EntityStatusScopes.Persisting | EntityStatusScopes.Updated;
            ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            if (entity is CategoryInspectionDetail)
            {
                CategoryInspectionDetail insDetail = entity as CategoryInspectionDetail;
                // Only details flagged RecurInsp that also carry a CategoryInspectionId reach the
                // type check; any other detail passes untouched.
                if (insDetail.InspectionCategory == InspectionCategory.RecurInsp && insDetail.CategoryInspectionId.HasValue)
                {
                    // A parent id whose CategoryInspection reference resolves to null is let
                    // through rather than failed.
                    if (insDetail.CategoryInspection == null)
                        return;

                    if (insDetail.CategoryInspection.InspectionType != InspectionType.IncomingInspection && insDetail.CategoryInspection.InspectionType != InspectionType.Purchased)
                        e.BrokenDescription = "{0}不可以维护周期检项目。".L10nFormat(insDetail.CategoryInspection.InspectionType.ToLabel());
                }
            }
        }
    }
}
