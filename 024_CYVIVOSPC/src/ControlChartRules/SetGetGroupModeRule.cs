/*
 * Property rule that requires GetGroupMode on every control chart rule, whatever its chart type.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.SPC.ControlChartRules
{
    /// <summary>
    /// 控制图设置取组方式验证规则
    /// </summary>
    [DisplayName("控制图设置取组方式验证规则")]
    [Description("控制图设置取组方式验证规则 必填")]
    public class SetGetGroupModeRule : PropertyRule<ControlChartRule>
    {
        /// <summary>
        /// This binds the rule to GetGroupModeProperty, so it is tied to that property rather than
        /// to the whole entity.
        /// </summary>
        protected override ManagedProperty.IManagedProperty Property => ControlChartRule.GetGroupModeProperty;

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ControlChartRule;
            // Only null fails; every set value passes.
            if (item.GetGroupMode == null)
                e.BrokenDescription = StringExtension.L10nFormat("控制图规则{0}的取组方式必填", item.Code);
        }
    }
}
