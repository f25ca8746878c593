/*
 * Checks that a stage plan's planned start time is not after its planned end time. If it is, the
 * rule sets a localized message naming the owning element's name and the stage label.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.FmeaRangePlans
{
    [DisplayName("Fmea范围及计划阶段计划时间验证规则")]
    [Description("Fmea范围及计划阶段计划开始时间不能晚于结束时间")]
    public class FmeaElementStagePlanBeginEndTimeRule : EntityRule<FmeaElementStagePlan>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var feStagePlan = entity as FmeaElementStagePlan;
            // If either planned time is missing, the check is skipped and the rule passes.
            if (feStagePlan != null && feStagePlan.StagePlanBeginTime != null && feStagePlan.StagePlanEndTime != null &&
                feStagePlan.StagePlanBeginTime > feStagePlan.StagePlanEndTime)
            {
                e.BrokenDescription = "[{0}]元素[{1}]阶段的开始时间不能晚于结束时间。".L10nFormat(feStagePlan.FmeaElement?.Name,feStagePlan?.Stage.ToLabel());
            }
        }
    }
}
