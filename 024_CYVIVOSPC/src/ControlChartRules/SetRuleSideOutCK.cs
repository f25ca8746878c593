/*
 * Validates the K value of the same-side rule for points beyond one standard deviation from the
 * center line. The check is attached to SideOutCKProperty and only enforced when SideOutC is on.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.SPC.ControlChartRules
{
    /// <summary>
    ///连续五点中有四点落在中心线同一侧的C 区以外 组合控制规则验证
    /// </summary>
    [Description("判异规则[个点中有K个点，距离中心线（同侧）大于1个标准差]K值 不能为空")]
    [DisplayName("SPC规则K值验证")]
    public class SetRuleSideOutCK : PropertyRule<ControlChartRule>
    {
        protected override IManagedProperty Property
        {
            get
            {
                return ControlChartRule.SideOutCKProperty;
            }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ControlChartRule controlChartRule = entity as ControlChartRule;
            // Example: SideOutC true with SideOutCK null fails validation; SideOutC false lets an
            // empty K pass.
            if (controlChartRule.SideOutC)
            {
                if (!controlChartRule.SideOutCK.HasValue)
                {
                    e.BrokenDescription = "判异规则[个点中有K个点，距离中心线（同侧）大于1个标准差]K值 不能为空".L10N();
                }
            }
        }
    }
}
