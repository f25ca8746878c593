/*
 * Property rule on SamplMode that accepts only the sampling modes allowed for the rule's
 * chart-type family. An empty Type is skipped. Continuous types allow GetInitialData,
 * GetFinalData, Unknow or AllData. NgPer types allow Custom or OneDataOneGroup. NgNum types allow
 * OneData, AllData or OneDataOneGroup.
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
    /// 控制图设置抽样方式验证规则
    /// </summary>
    [DisplayName("控制图设置抽样方式验证规则")]
    [Description("控制图设置抽样方式验证规则 必填")]
    public class SetSamplModeModeRule : PropertyRule<ControlChartRule>
    {
        protected override ManagedProperty.IManagedProperty Property => ControlChartRule.SamplModeProperty;

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ControlChartRule;
            // No type means no family to check against, so the rule passes.
            if (StringExtension.IsNullOrEmpty(item.Type)) return;
            // A type that belongs to none of the three families passes. For example, a continuous
            // rule with Custom, or an NgPer rule with AllData, gets the "required" message.
            if (((SpcChartType.IsContinuousCharType(item.Type) && !(item.SamplMode == SamplingMode.GetInitialData || item.SamplMode == SamplingMode.GetFinalData || item.SamplMode == SamplingMode.Unknow || item.SamplMode == SamplingMode.AllData)) ||
                 (SpcChartType.IsNgPerCharType(item.Type) && !(item.SamplMode == SamplingMode.Custom || item.SamplMode == SamplingMode.OneDataOneGroup)) ||
                 (SpcChartType.IsNgNumCharType(item.Type) && item.SamplMode != SamplingMode.OneData && item.SamplMode != SamplingMode.AllData && item.SamplMode != SamplingMode.OneDataOneGroup)))
                e.BrokenDescription = StringExtension.L10nFormat("控制图规则{0}的抽样方式必填", item.Code);
        }
    }
}
