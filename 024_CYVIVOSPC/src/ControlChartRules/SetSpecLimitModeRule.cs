/*
 * For continuous chart types, requires that the display of spec limits is on whenever out-of-spec
 * forecasting is ticked. Other chart types are not checked.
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
    /// 控制图设置-选规格预警必选显示规格限规则
    /// </summary>
    [DisplayName("控制图设置-选规格预警必选显示规格限规则")]
    [Description("控制图设置选规格预警必选显示规格限 必填")]
    public class SetSpecLimitModeRule : EntityRule<ControlChartRule>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ControlChartRule;
            if (!SpcChartType.IsContinuousCharType(item.Type)) return;
            // Only forecasting on together with display off fails. Every other combination passes.
            if (item.DataForecast == true && item.DisplaySpecLimit == false)
                e.BrokenDescription = StringExtension.L10nFormat("勾选超出规格限预警，控制图规则{0}的显示规格限必选", item.Code);
        }
    }
}
