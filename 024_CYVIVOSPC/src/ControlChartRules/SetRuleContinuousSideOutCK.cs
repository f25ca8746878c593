/*
 * Validates the K value of the rule "K points in a row more than one standard deviation from the
 * center line, on either side". The check is attached to ContinuousSideOutCKProperty and only
 * applies while that rule is enabled.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.SPC.ControlChartRules
{
    /// <summary>
    /// 连续K点距离中心线（任一侧）大于1个标准差 组合控制规则验证
    /// </summary>
    [Description("判异规则[连续K点，距离中心线（任一侧）大于1个标准差]K值 不能为空")]
    [DisplayName("SPC规则K值验证")]
    public class SetRuleContinuousSideOutCK : PropertyRule<ControlChartRule>
    {
        protected override IManagedProperty Property
        {
            get
            {
                return ControlChartRule.ContinuousSideOutCKProperty;
            }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ControlChartRule controlChartRule = entity as ControlChartRule;
            // Example: ContinuousSideOutC true and ContinuousSideOutCK null breaks the rule; when
            // the flag is false, K may stay empty.
            if (controlChartRule.ContinuousSideOutC)
            {
                if (!controlChartRule.ContinuousSideOutCK.HasValue)
                {
                    e.BrokenDescription = "判异规则[连续K点，距离中心线（任一侧）大于1个标准差]K值 不能为空".L10N();
                }
            }
        }
    }
}
