/*
 * Property rule on SubGroupSize. Continuous types must have a size within their type's range.
 * NgNum types sampled with OneData or AllData must have a size at all.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System;
using System.ComponentModel;

namespace CYVIVO.SPC.ControlChartRules
{
    /// <summary>
    /// 计量型控制图设置子组容量验证规则
    /// </summary>
    [DisplayName("计量型控制图设置子组容量验证规则")]
    [Description("计量型控制图设置子组容量验证规则")]
    public class SetSubGroupSizeRule : PropertyRule<ControlChartRule>
    {
        protected override ManagedProperty.IManagedProperty Property => ControlChartRule.SubGroupSizeProperty;

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ControlChartRule;
            if (ControlChart.Common.SpcChartType.IsContinuousCharType(item.Type))
            {
                // A null size also trips the I-MR check below, because null != 1 is true. The
                // range checks do not fire, because lifted < and > are false for null.
                if (item.SubGroupSize == null)
                    e.BrokenDescription = StringExtension.L10nFormat("计量型控制图规则{0}控制图设置[子组容量]不能为空", item.Code);
                // Individual charts take one reading per group, so any value other than exactly 1
                // fails.
                if (item.Type == "I-MR" && item.SubGroupSize != 1)
                {
                    e.BrokenDescription = StringExtension.L10nFormat("I-MR控制图规则{0}控制图设置[子组容量]必须为1", item.Code);
                }
                // The allowed range is inclusive, so 2 and 25 pass, while 1 or 26 fail.
                if ((item.Type == "Xbar-R" || item.Type == "Xbar-S") && (item.SubGroupSize < 2 || item.SubGroupSize > 25))
                {
                    e.BrokenDescription = StringExtension.L10nFormat("控制图规则{0}控制图设置[子组容量]必须在2至25之间", item.Code);
                }
                // Me-R is narrower: 10 passes and 11 fails.
                if (item.Type == "Me-R" && (item.SubGroupSize < 2 || item.SubGroupSize > 10))
                {
                    e.BrokenDescription = StringExtension.L10nFormat("控制图规则{0}控制图设置[子组容量]必须在2至10之间", item.Code);
                }
            }
            // OneDataOneGroup is left out because that mode fixes one value per group, so no size
            // is required for it.
            if (ControlChart.Common.SpcChartType.IsNgNumCharType(item.Type) && (item.SamplMode == SamplingMode.OneData || item.SamplMode == SamplingMode.AllData)
                && item.SubGroupSize == null)
            {
                e.BrokenDescription = StringExtension.L10nFormat("控制图规则{0}控制图设置[子组容量]不能为空", item.Code);
            }
        }
    }
}
