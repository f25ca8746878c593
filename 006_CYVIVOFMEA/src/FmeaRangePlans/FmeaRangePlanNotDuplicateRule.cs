/*
 * Saving a plan is refused when another plan already exists for the same item and FMEA type. The
 * check is handed to the plan service, which is resolved each time a plan is validated.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Resources;
using System.ComponentModel;

namespace CYVIVO.FMEA.FmeaRangePlans
{
    [DisplayName("Fmea范围及计划重复性验证规则")]
    [Description("Fmea范围及计划产品+Fmea类别不能重复")]
    class FmeaRangePlanNotDuplicateRule : EntityRule<FmeaRangePlan>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            if (entity is FmeaRangePlan plan)
            {
                var service = AppRuntime.Service.Resolve<FmeaRangePlanService>();
                // Throws a ValidationException instead of returning when the plan has no standard.
                if (service.IsExistDuplicatePlan(plan))
                {
                    // The null-conditionals let the message be built even if Item or FmeaStandard
                    // is missing.
                    e.BrokenDescription = "Fmea范围及计划产品[{0}]+Fmea类别[{1}]不能重复".L10nFormat(plan.Item?.Code, plan.FmeaStandard?.FmeaType);
                }
            }
        }
    }
}
