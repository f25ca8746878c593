/*
 * For continuous chart types, checks that a given histogram group count is a positive integer.
 * Other types are skipped, and so is a null HistogramGroups. The value is converted to text and
 * matched against a pattern.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace CYVIVO.SPC.ControlChartRules
{
    /// <summary>
    /// 其他设置直方图组数值验证规则
    /// </summary>
    [DisplayName("其他设置直方图组数值验证")]
    [Description("其他设置直方图组数值验证规则")]
    public class SetOtherHistogramGroupsRule : PropertyRule<ControlChartRule>
    {
        protected override ManagedProperty.IManagedProperty Property => ControlChartRule.HistogramGroupsProperty;

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ControlChartRule;
            if (!ControlChart.Common.SpcChartType.IsContinuousCharType(item.Type)) return;
            if (item.HistogramGroups != null)
            {
                // The pattern accepts a non-zero first digit followed by any digits, so there is
                // no sign, no leading zero and no decimal point.
                Regex reg = new Regex(@"^[1-9]\d*$");
                // For example, 12 gives "12" and passes, while 0 gives "0" and -3 gives "-3", and
                // both are rejected.
                bool isOk = reg.IsMatch(item.HistogramGroups.Value.ToString());
                if (!isOk)
                {
                    e.BrokenDescription = StringExtension.L10nFormat("控制图规则{0}其他设置[直方图组数]必须为正整数", item.Code);
                }
            }
        }
    }
}
