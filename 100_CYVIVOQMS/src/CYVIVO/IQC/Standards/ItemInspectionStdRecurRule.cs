/*
 * Checks a whole item inspection standard. If its inspection type is anything but
 * IncomingInspection or Purchased, no detail in ItemDetailList may have InspectionCategory
 * RecurInsp. The message names the type's label.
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
    /// 物料检验标准周期检验证
    /// </summary>
    [DisplayName("物料检验标准周期检验证")]
    [Description("只有来料检验和成口检验可以维护项目周期检")]
    public class ItemInspectionStdRecurRule : EntityRule<ItemInspectionStandard>
    {
        public ItemInspectionStdRecurRule()
        {
            // Scoped to Adding only, with ConnectToDataSource left unset. The check reads just the
            // ItemDetailList on the entity, and an empty list passes.
            Scope = EntityStatusScopes.Adding;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            if (entity is ItemInspectionStandard)
            {
                ItemInspectionStandard itemInsStd = entity as ItemInspectionStandard;
                //不是来料检验和成品检验，检查明细里面 是否有检验周期检的
                if (itemInsStd.InspectionType != InspectionType.IncomingInspection && itemInsStd.InspectionType != InspectionType.Purchased && itemInsStd.ItemDetailList.Any(p => p.InspectionCategory == InspectionCategory.RecurInsp))
                {
                    e.BrokenDescription = "{0}不可以维护周期检项目。".L10nFormat(itemInsStd.InspectionType.ToLabel());
                }
            }
        }
    }
}
