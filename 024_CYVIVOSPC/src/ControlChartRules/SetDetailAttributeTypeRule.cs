/*
 * Checks the required sampling settings of attribute (count) chart rules, and returns early for
 * every other type. What is required depends on Mode. Auto needs Frequency and SubGroupCount, and
 * Manual needs SubGroupCount. Any other Mode value passes.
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
    /// 计数型控制图设置验证规则
    /// </summary>
    [DisplayName("计数型控制图设置验证规则")]
    [Description("控制图规则对P、np、C、U类型控制图的控制图设置验证规则")]
    public class SetDetailAttributeTypeRule : EntityRule<ControlChartRule>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ControlChartRule;
            if (!SpcChartType.IsAttributeCharType(item.Type)) return;
            // Auto mode collects data by itself, so it also needs Frequency in addition to the
            // subgroup count.
            if (item.Mode == GetDataMode.Auto && (item.Frequency == null || item.SubGroupCount == null))
            {
                e.BrokenDescription = StringExtension.L10nFormat("自动获取模式下，控制图规则{0}的抽样方式、抽样间隔时间、子组数必填", item.Code);
            }
            // Manual entry has no frequency, so only SubGroupCount is required here.
            if (item.Mode == GetDataMode.Manual && (item.SubGroupCount == null))
            {
                e.BrokenDescription = StringExtension.L10nFormat("手工录入模式下，控制图规则{0}的子组数必填", item.Code);
            }
        }
    }
}
