/*
 * Submission rule for RepairQuality: a record in ToAudit must have a repair result and then an
 * auditor, and only the first missing one is reported.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Repairs.QualityRepairs
{
    /// <summary>
    /// 仪器维修录入提交验证规则
    /// </summary>
    [DisplayName("仪器维修录入提交必填验证规则")]
    [Description("仪器维修录入提交,维修结果、审核人必填")]
    public class RepairQualitySubmitRules: EntityRule<RepairQuality>
    { 
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            if (!(entity is RepairQuality))
                return;

            RepairQuality enti = entity as RepairQuality;
            // Records in any other state pass unchecked. Example: ToAudit with neither value
            // reports only the result message.
            if (enti.RepareQualityState == RepareQualityState.ToAudit)
            {
                if (!enti.RepaireResult.HasValue)
                {
                    e.BrokenDescription = "仪器维修的维修结果不能为空。".L10N();
                }
                else if (!enti.AuditorId.HasValue)
                {
                    e.BrokenDescription = "仪器维修的审核人不能为空。".L10N();
                }
            }
        }
    }
}
