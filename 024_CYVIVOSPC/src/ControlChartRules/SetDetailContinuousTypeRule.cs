/*
 * Checks the required sampling settings of continuous (variables) chart rules, and skips every
 * other type. Auto mode needs Frequency, SubGroupSize and SubGroupCount. Manual mode needs
 * SubGroupSize and SubGroupCount. Any other Mode passes.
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
    /// 计量型控制图设置验证规则
    /// </summary>
    [DisplayName("计量型控制图设置验证规则")]
    [Description("控制图规则对Xbar-R、Xbar-S、Me-R、I-MR类型控制图的控制图设置验证规则")]
    public class SetDetailContinuousTypeRule : EntityRule<ControlChartRule>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ControlChartRule;
            if (!SpcChartType.IsContinuousCharType(item.Type)) return;
            // A single missing field among the three is enough to fail. Frequency is the only
            // field that Auto requires and Manual does not.
            if (item.Mode == GetDataMode.Auto && (item.Frequency == null || item.SubGroupSize == null || item.SubGroupCount == null))
            {
                e.BrokenDescription = StringExtension.L10nFormat("自动获取模式下，控制图规则{0}的抽样频率、抽样方式、子组容量、子组数必填", item.Code);
            }
            // Manual entry still needs subgroup size and count, so the data can be split into
            // groups.
            if (item.Mode == GetDataMode.Manual && (item.SubGroupSize == null || item.SubGroupCount == null))
            {
                e.BrokenDescription = StringExtension.L10nFormat("手工录入模式下，控制图规则{0}的子组容量、子组数必填", item.Code);
            }
        }
    }
}
