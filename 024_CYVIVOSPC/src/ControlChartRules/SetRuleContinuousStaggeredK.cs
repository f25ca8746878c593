/*
 * Validates the K value of the rule "K points in a row alternating up and down". The check is
 * attached to ContinuousStaggeredKProperty and only demands a value when ContinuousStaggered is
 * set.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.SPC.ControlChartRules
{
    /// <summary>
    /// 连续K点上下交错 组合控制规则验证
    /// </summary>
    [Description("判异规则[连续K点，上下交错]K值 不能为空")]
    [DisplayName("SPC规则K值验证")]
    public class SetRuleContinuousStaggeredK : PropertyRule<ControlChartRule>
    {
        protected override IManagedProperty Property
        {
            get
            {
                return ControlChartRule.ContinuousStaggeredKProperty;
            }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ControlChartRule controlChartRule = entity as ControlChartRule;
            // Example: ContinuousStaggered true with no ContinuousStaggeredK fails validation; a
            // disabled rule passes with K empty.
            if (controlChartRule.ContinuousStaggered)
            {
                if (!controlChartRule.ContinuousStaggeredK.HasValue)
                {
                    e.BrokenDescription = "判异规则[连续K点，上下交错]K值 不能为空".L10N();
                }
            }
        }
    }
}
