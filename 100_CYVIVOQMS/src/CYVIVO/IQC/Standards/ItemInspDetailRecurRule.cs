/*
 * Requires a RecurInsp item inspection standard detail to have both PeriodType and Period set and
 * IsSuitable true; details of any other InspectionCategory are not checked.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Standards;
using CYVIVO.QMS.Common;
using CYVIVO.Services;
using System.ComponentModel;

namespace CYVIVO.IQC.Standards
{
    /// <summary>
    /// 物料检验项目明细周检验证
    /// </summary>
    [DisplayName("物料检验项目明细周期检验证")]
    [Description("项目周检项的周期类型与间隔周期必填")]
    public class ItemInspDetailRecurRule : EntityRule<ItemInspectionStandardDetail>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            if (entity is ItemInspectionStandardDetail)
            {
                ItemInspectionStandardDetail insDetail = entity as ItemInspectionStandardDetail;
                if (insDetail.InspectionCategory == InspectionCategory.RecurInsp)
                {
                    // The three checks are independent, and each failing one assigns
                    // BrokenDescription in turn. If all three fail, the IsSuitable message is
                    // assigned last.
                    if (!insDetail.PeriodType.HasValue)
                        e.BrokenDescription = "项目周期检的周期类型不能为空。".L10N();

                    if (!insDetail.Period.HasValue)
                        e.BrokenDescription = "项目周期检的间隔周期不能为空。".L10N();

                    if (!insDetail.IsSuitable)
                        e.BrokenDescription = "项目周期检要为必检。".L10N();

                }
            }
        }
    }
}
