/*
 * Marks an OffsetRule invalid when a different stored rule already has the same factory, customer
 * and area, found with OffsetRuleController.GetOffsetRule.
 */
using System.ComponentModel;
using CYVIVO.Domain.Validation;
using CYVIVO.APS.AdvancePlan.OffsetRules;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Domain;

namespace CYVIVO.APS.AdvancePlan.OffsetRules
{
  [DisplayName("工厂、客户、属地组合不能重复")]
  [Description("工厂、客户、属地组合不能重复")]
  public class OffsetRuleNotDuplicate : EntityRule<OffsetRule>
  {
    protected override void Validate(IEntity entity, RuleArgs e)
    {
        var offsetRule = entity as OffsetRule;
        var sameOffsetRule = AppRuntime.Service.Resolve<OffsetRuleController>().GetOffsetRule(offsetRule.FactoryId, offsetRule.CustomerId, offsetRule.Area);

        if(sameOffsetRule != null)
        {
            // Finding the rule itself is no clash.
            if(offsetRule.Id == sameOffsetRule.Id) return;

            // Only changed entities are flagged, so an unchanged entity that matches another rule
            // still passes.
            if(offsetRule.IsDirty)
            {
                e.BrokenDescription = "工厂、客户、属地组合不能重复".L10N();
            }
        }
    }
  }
}
