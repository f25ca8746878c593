/*
 * Entity-level check of the custom variables on a rule. It only acts when Variable is set and
 * SpcChartType.IsContinuousCharType accepts the rule's Type. It then requires exactly one of
 * custom mean/standard deviation or custom control limits, and checks that the chosen inputs are
 * filled in, paired and ordered. Each failing check assigns BrokenDescription in turn, so the
 * order of the checks decides which assignment comes last.
 */
using CYVIVO.ControlChart.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System;
using System.ComponentModel;

namespace CYVIVO.SPC.ControlChartRules
{
    /// <summary>
    /// 控制图规则对Xbar-R、Xbar-S、Me-R、I-MR类型控制图的自定义变量验证规则
    /// </summary>
    [Description("控制图规则对Xbar-R、Xbar-S、Me-R、I-MR类型控制图的自定义变量验证规则")]
    [DisplayName("计量型自定义变量验证规则")]
    public class SetVariableContinuousTypeRule : EntityRule<ControlChartRule>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var rule = entity as ControlChartRule;
            if (!rule.Variable)
            {
                return;
            }
            if (!SpcChartType.IsContinuousCharType(rule.Type))
            {
                return;
            }
            // Choosing neither option breaks the rule; choosing both is caught in the next block.
            if (!rule.IsCustomStdDeviation && !rule.IsCustomLimitValue)
            {
                e.BrokenDescription = "控制图规则{0}勾选自定义变量时，需设定[自定义均值、标准差]或[自定义控制限]".L10nFormat(rule.Code);
            }

            if (rule.IsCustomStdDeviation)
            {
                if (rule.IsCustomLimitValue)
                {
                    e.BrokenDescription = "控制图规则{0}自定义变量不能同时设定[自定义均值、标准差]与[自定义控制限]".L10nFormat(rule.Code);
                }
                // Mean and standard deviation must both be present; for example, MeanValue 10 with
                // StandardDeviation null fails.
                if (rule.MeanValue == null || rule.StandardDeviation == null)
                {
                    e.BrokenDescription = "控制图规则{0}自定义变量设定[自定义均值、标准差]时，σ和μ不可为空".L10nFormat(rule.Code);
                }
            }

            if (rule.IsCustomLimitValue)
            {
                if ((rule.LimitMax == null || rule.LimitMin == null) && (rule.LimitUpper == null || rule.LimitLower == null))
                {
                    e.BrokenDescription = "控制图规则{0}自定义变量设定[自定义控制限]时，X-bar图、I图、Me图的控制上下限与R图、S图、MR图的控制上下限不可都为空".L10nFormat(rule.Code);
                }

                if ((rule.LimitMax == null || rule.LimitMin == null) && (rule.LimitUpper == null || rule.LimitLower == null))
                {
                    e.BrokenDescription = "控制图规则{0}自定义变量设定[自定义控制限]时，X-bar图、I图、Me图的控制上下限不可为空，或R图、S图、MR图的控制上下限不可为空".L10nFormat(rule.Code);
                }

                // A half-filled pair fails, for example LimitUpper 4 with LimitLower null, even
                // when the other pair is complete.
                if ((rule.LimitMax == null && rule.LimitMin != null) || (rule.LimitMax != null && rule.LimitMin == null)
                    || (rule.LimitUpper == null && rule.LimitLower != null) || (rule.LimitUpper != null && rule.LimitLower == null))
                {
                    e.BrokenDescription = "控制图规则{0}自定义变量设定[自定义控制限]时，控制上下限需成组设置，不可存在单一上限或下限".L10nFormat(rule.Code);
                }

                // Equal limits also fail: LimitMin 5 with LimitMax 5 breaks the rule.
                if (rule.LimitMax != null && rule.LimitMin != null && rule.LimitMin >= rule.LimitMax)
                {
                    e.BrokenDescription = "控制图规则{0}自定义变量的X-Bar图、I图、Me图[控制上限]必须大于[控制下限]".L10nFormat(rule.Code);
                }
                if (rule.LimitUpper != null && rule.LimitLower != null && rule.LimitLower >= rule.LimitUpper)
                {
                    e.BrokenDescription = "控制图规则{0}自定义变量的R图、S图、MR图[控制上限]必须大于[控制下限]".L10nFormat(rule.Code);
                }
            }
        }
    }
}
