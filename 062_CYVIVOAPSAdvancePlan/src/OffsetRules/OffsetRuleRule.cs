/*
 * Marks an OffsetRule invalid when OffsetDays is below 1, so 0 and negative values break the rule
 * while 1 or more pass.
 */
using System.ComponentModel;
using CYVIVO.Domain.Validation;
using CYVIVO.APS.AdvancePlan.OffsetRules;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Domain;

namespace CYVIVO.APS.AdvancePlan.OffsetRules
{
  [DisplayName("补偿规则验证规则")]
  [Description("补偿规则验证规则")]
  public class OffsetRuleRule : EntityRule<OffsetRule>
  {
    protected override void Validate(IEntity entity, RuleArgs e)
    {
        var offsetRule = entity as OffsetRule;

        if(offsetRule.OffsetDays < 1)
        {
            e.BrokenDescription = "补偿天数需要为大于等于1的整数".L10N();
        }
    }
  }
}
