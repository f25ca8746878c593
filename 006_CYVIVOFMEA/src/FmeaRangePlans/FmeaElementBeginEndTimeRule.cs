/*
 * Checks that a focus element's planned start time is not after its planned end time. If it is,
 * the rule sets a localized broken-rule message naming the element code.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.FmeaRangePlans
{
    [DisplayName("Fmea范围及计划聚焦元素时间验证规则")]
    [Description("Fmea范围及计划聚焦元素开始时间不能晚于结束时间")]
    public class FmeaElementBeginEndTimeRule : EntityRule<FmeaElement>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var fmeaElement = entity as FmeaElement;
            // If either planned time is missing, the check is skipped and the rule passes.
            if (fmeaElement != null && fmeaElement.ElementPlanBeginTime != null && fmeaElement.ElementPlanEndTime != null &&
                fmeaElement.ElementPlanBeginTime > fmeaElement.ElementPlanEndTime)
            {
                e.BrokenDescription = "[{0}]元素的开始时间不能晚于结束时间。".L10nFormat(fmeaElement?.Code);
            }
        }
    }
}
