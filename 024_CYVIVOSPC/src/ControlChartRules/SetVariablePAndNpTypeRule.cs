/*
 * Entity-level check of the custom variables on rules whose Type is exactly P or np and whose
 * Variable flag is set. One of custom rate or custom limits must be chosen, but not both. The
 * chosen values must be filled in, ordered and non-negative. P charts also get upper bounds of 100
 * on the rate and 1 on each limit.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System;
using System.ComponentModel;

namespace CYVIVO.SPC.ControlChartRules
{
    /// <summary>
    /// 控制图规则对P、NP类型控制图的自定义变量验证规则
    /// </summary>
    [Description("控制图规则对P、NP类型控制图的自定义变量验证规则")]
    [DisplayName("P图NP图自定义变量验证规则")]
    public class SetVariablePAndNpTypeRule : EntityRule<ControlChartRule>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var rule = entity as ControlChartRule;
            if (!rule.Variable)
            {
                return;
            }
            // The comparison is case-sensitive, so a Type of NP or p skips every check here.
            if (rule.Type != "P" && rule.Type != "np")
            {
                return;
            }
            if (!rule.IsCustomRate && !rule.IsCustomLimitValue)
            {
                e.BrokenDescription = "控制图规则{0}勾选自定义变量时，需设定[自定义比率]或[自定义控制限]".L10nFormat(rule.Code);
            }

            if (rule.IsCustomRate && rule.IsCustomLimitValue)
            {
                e.BrokenDescription = "控制图规则{0}自定义变量不能同时设定[自定义比率]与[自定义控制限]".L10nFormat(rule.Code);
            }

            if (rule.IsCustomRate && rule.Rate == null)
            {
                e.BrokenDescription = "控制图规则{0}自定义变量设定[自定义比率]时，P不可为空".L10nFormat(rule.Code);
            }

            if (rule.IsCustomLimitValue && (rule.LimitMax == null || rule.LimitMin == null))
            {
                e.BrokenDescription = "控制图规则{0}自定义变量设定[自定义控制限]时，控制上下限不可为空".L10nFormat(rule.Code);
            }

            // A lifted comparison on nullable values gives false when either limit is null, so
            // this check only fires once both limits are set; for example, LimitMin 0.3 with
            // LimitMax 0.2 fails.
            if (rule.IsCustomLimitValue && rule.LimitMin >= rule.LimitMax)
            {
                e.BrokenDescription = "控制图规则{0}自定义变量的[控制上限]必须大于[控制下限]".L10nFormat(rule.Code);
            }

            if (rule.IsCustomLimitValue && rule.LimitMax != null && rule.LimitMin != null && (rule.LimitMax < 0 || rule.LimitMin < 0))
            {
                e.BrokenDescription = "控制图规则{0}自定义变量的[控制上限]与[控制下限]不可小于0".L10nFormat(rule.Code);
            }

            if (rule.IsCustomRate && rule.Rate != null && rule.Rate < 0)
            {
                e.BrokenDescription = "控制图规则{0}自定义变量的[自定义比率]不可小于0".L10nFormat(rule.Code);
            }

            // Only P adds these bounds; np rules stop after the shared checks. Example: Rate 120
            // or LimitMax 1.5 fails, while Rate 100 and LimitMax 1 pass.
            if (rule.Type == "P")
            {
                if (rule.IsCustomRate && rule.Rate != null && rule.Rate > 100)
                {
                    e.BrokenDescription = "控制图规则{0}自定义变量的[自定义比率]不可大于100".L10nFormat(rule.Code);
                }
                if (rule.IsCustomLimitValue && rule.LimitMax != null && rule.LimitMin != null
                        && (rule.LimitMax > 1 || rule.LimitMin > 1))
                {
                    e.BrokenDescription = "控制图规则{0}自定义变量的[控制上限]与[控制下限]不可大于1".L10nFormat(rule.Code);
                }
            }
        }
    }
}
