/*
 * For C and U chart rules with Variable ticked, requires exactly one custom setting, either a
 * custom mean or custom control limits, along with valid values for it. A mean needs a non-null,
 * non-negative AverageValue. Limits need both bounds, with the lower bound strictly below the
 * upper and both at least zero.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System;
using System.ComponentModel;

namespace CYVIVO.SPC.ControlChartRules
{
    /// <summary>
    /// 控制图规则对C、U类型控制图的自定义变量验证规则
    /// </summary>
    [DisplayName("C图U图自定义变量验证规则")]
    [Description("控制图规则对C、U类型控制图的自定义变量验证规则")]
    public class SetVariableCAndUTypeRule : EntityRule<ControlChartRule>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ControlChartRule;
            // Nothing is checked unless custom variables are ticked.
            if (!item.Variable) return;
            if (item.Type != "C" && item.Type != "U") return;
            // Neither option set and both options set are each rejected, which leaves exactly one
            // allowed.
            if (!item.IsCustomMeanValue && !item.IsCustomLimitValue)
                e.BrokenDescription = StringExtension.L10nFormat("控制图规则{0}勾选自定义变量时，需设定[自定义均值]或[自定义控制限]", item.Code);
            if (item.IsCustomMeanValue && item.IsCustomLimitValue)
                e.BrokenDescription = StringExtension.L10nFormat("控制图规则{0}自定义变量不能同时设定[自定义均值]与[自定义控制限]", item.Code);
            if (item.IsCustomMeanValue && item.AverageValue is null)
                e.BrokenDescription = StringExtension.L10nFormat("控制图规则{0}自定义变量设定[自定义比率]时，C不可为空", item.Code);
            if (item.IsCustomLimitValue && (item.LimitMax is null || item.LimitMin is null))
                e.BrokenDescription = StringExtension.L10nFormat("控制图规则{0}自定义变量设定[自定义控制限]时，控制上下限不可为空", item.Code);
            // With nullable limits, the lifted >= is false when either limit is null, so this only
            // fires when both are set. For example, 0 and 0 fail, while 0 and 5 pass.
            if (item.IsCustomLimitValue && item.LimitMin >= item.LimitMax)
                e.BrokenDescription = StringExtension.L10nFormat("控制图规则{0}自定义变量的[控制上限]必须大于[控制下限]", item.Code);
            // Zero is allowed, so a lower limit of 0 is fine, but -1 on either bound fails.
            if (item.IsCustomLimitValue && item.LimitMax != null && item.LimitMin != null && (item.LimitMax < 0 || item.LimitMin < 0))
                e.BrokenDescription = StringExtension.L10nFormat("控制图规则{0}自定义变量的[控制上限]与[控制下限]不可小于0", item.Code);
            // A null AverageValue makes this comparison false; the null case is already caught
            // above.
            if (item.IsCustomMeanValue && item.AverageValue < 0)
                e.BrokenDescription = StringExtension.L10nFormat("控制图规则{0}自定义变量的[自定义均值]不可小于0", item.Code);
        }
    }
}
