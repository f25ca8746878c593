/*
 * Validates the K value of the rule "one point more than K standard deviations from the center
 * line". The check is attached to OutOfControlLineKProperty and only requires K while
 * OutOfControlLine is switched on.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.SPC.ControlChartRules
{
    /// <summary>
    /// 一个点距离中心线大于K个标准差 组合控制规则验证
    /// </summary>
    [Description("判异规则[1个点，距离中心线距离大于K个标准差]K值 不能为空")]
    [DisplayName("SPC规则K值验证")]
    public class SetRuleOutOfControlLineK : PropertyRule<ControlChartRule>
    {
        protected override IManagedProperty Property
        {
            get
            {
                return ControlChartRule.OutOfControlLineKProperty;
            }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ControlChartRule controlChartRule = entity as ControlChartRule;
            // Example: OutOfControlLine true with OutOfControlLineK unset breaks the rule, while
            // OutOfControlLine false accepts an empty K.
            if (controlChartRule.OutOfControlLine)
            {
                if (!controlChartRule.OutOfControlLineK.HasValue)
                {
                    e.BrokenDescription = "判异规则[1个点，距离中心线距离大于K个标准差]K值 不能为空".L10N();
                }
            }
        }
    }
}
