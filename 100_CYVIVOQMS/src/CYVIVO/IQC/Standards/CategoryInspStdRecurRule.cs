/*
 * Checks a whole category inspection standard on persisting or update. If its inspection type is
 * anything but IncomingInspection or Purchased, it may not hold any detail whose
 * InspectionCategory is RecurInsp. The message names the type's label.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Standards;
using CYVIVO.QMS.Common;
using CYVIVO.Services;
using CYVIVO.Core.Inspections;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.IQC.Standards
{
    /// <summary>
    /// 分类检验标准周期检验证
    /// </summary>
    [DisplayName("分类检验标准周期检验证")]
    [Description("只有来料检验和成品检验可以维护项目周期检")]
    public class CategoryInspStdRecurRule : EntityRule<CategoryInspectionStandard>
    {
        public CategoryInspStdRecurRule()
        {
            // ConnectToDataSource is left unset here; the check reads only the DetailList already
            // on the entity, and an empty list passes.
            Scope = EntityStatusScopes.Persisting | EntityStatusScopes.Updated;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            if (entity is CategoryInspectionStandard)
            {
                CategoryInspectionStandard categoryInsStd = entity as CategoryInspectionStandard;
                //不是来料检验和成品检验，检查明细里面 是否有检验周期检的
                if (categoryInsStd.InspectionType != InspectionType.IncomingInspection && categoryInsStd.InspectionType != InspectionType.Purchased && categoryInsStd.DetailList.Any(p => p.InspectionCategory == InspectionCategory.RecurInsp))
                {
                    e.BrokenDescription = "{0}不可以维护周期检项目。".L10nFormat(categoryInsStd.InspectionType.ToLabel());
                }
            }
        }
    }
}
