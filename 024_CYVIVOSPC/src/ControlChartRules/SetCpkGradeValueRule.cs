/*
 * Checks the CPK grade thresholds of continuous (variables) chart rules. Other chart types are
 * skipped. When IsdisplayCpk is ticked, all three thresholds are required. Independently, any
 * thresholds that are present must strictly descend from CpkHigh to CpkMid to CpkLow.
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
    /// CPK等级指标值大小验证规则
    /// </summary>
    [DisplayName("CPK等级指标值大小验证规则")]
    [Description("控制图规则对Xbar-R、Xbar-S、Me-R、I-MR类型控制图的CPK等级指标值大小验证规则")]
    public class SetCpkGradeValueRule : EntityRule<ControlChartRule>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ControlChartRule;
            if (!SpcChartType.IsContinuousCharType(item.Type)) return;
            if (item.IsdisplayCpk && (item.CpkHigh == null || item.CpkMid == null || item.CpkLow == null))
            {
                e.BrokenDescription = StringExtension.L10nFormat("勾选显示CPK等级，控制图规则{0}CPK等级必填", item.Code);
            }
            // Each ordering check needs both values of its pair, so a missing value skips it. For
            // example, High 1.67, Mid 1.33 and Low 1.0 pass, but Mid 1.67 with High 1.67 fails
            // because equality is rejected.
            if (item.CpkHigh != null && item.CpkMid != null && item.CpkMid >= item.CpkHigh)
                e.BrokenDescription = StringExtension.L10nFormat("控制图规则{0}CPK等级[优秀范围下限]必须大于[充足范围下限]", item.Code);
            if (item.CpkMid != null && item.CpkLow != null && item.CpkLow >= item.CpkMid)
                e.BrokenDescription = StringExtension.L10nFormat("控制图规则{0}CPK等级[充足范围下限]必须大于[一般范围下限]", item.Code);
        }
    }
}
