/*
 * Requires the M-related values whenever a data-removal option is ticked. For continuous chart
 * types, each spec-limit removal flag needs its own value. For the attribute types P, np, C and U,
 * the RemoveDiscreteType flag needs both MValue and RemoveDiscreteTypeValue. Options that are not
 * ticked impose nothing.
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
    /// 控制图设置-数据处理勾选必填数据规则
    /// </summary>
    [DisplayName("控制图设置-数据处理勾选必填数据规则")]
    [Description("控制图设置数据处理勾选必填数据规则 必填")]
    public class SetDataRemoveModeRule : EntityRule<ControlChartRule>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ControlChartRule;
            if (SpcChartType.IsContinuousCharType(item.Type))
            {
                // Removing values at or above the upper spec limit depends on MValue, so a ticked
                // flag with no MValue fails.
                if (item.RemoveExceedSpecLimitMax == true && item.MValue == null)
                    e.BrokenDescription = StringExtension.L10nFormat("勾选剔除大于等于规格上限，控制图规则{0}的上M必填", item.Code);
                // The lower-limit removal is checked against RemoveDiscreteTypeValue, the field
                // the message calls the lower M.
                if (item.RemoveLowSpecLimitLow == true && item.RemoveDiscreteTypeValue == null)
                    e.BrokenDescription = StringExtension.L10nFormat("勾选剔除小于等于规格下限，控制图规则{0}的下M必填", item.Code);
            }
            // Type is matched with exact, case-sensitive string literals, so only "P", "np", "C"
            // and "U" reach these four branches. The branches differ only in the wording of their
            // message.
            if (item.Type == "P" && item.RemoveDiscreteType)
            {
                if (item.MValue == null || item.RemoveDiscreteTypeValue == null)
                    e.BrokenDescription = StringExtension.L10nFormat("勾选剔除大于等于平均不合格率，控制图规则{0}的标准值与M必填", item.Code);
            }
            if (item.Type == "np" && item.RemoveDiscreteType)
            {
                if (item.MValue == null || item.RemoveDiscreteTypeValue == null)
                    e.BrokenDescription = StringExtension.L10nFormat("勾选剔除大于等于平均不合格数，控制图规则{0}的标准值与M必填", item.Code);
            }
            if (item.Type == "C" && item.RemoveDiscreteType)
            {
                if (item.MValue == null || item.RemoveDiscreteTypeValue == null)
                    e.BrokenDescription = StringExtension.L10nFormat("勾选剔除大于等于平均缺陷数，控制图规则{0}的标准值与M必填", item.Code);
            }
            if (item.Type == "U" && item.RemoveDiscreteType)
            {
                if (item.MValue == null || item.RemoveDiscreteTypeValue == null)
                    e.BrokenDescription = StringExtension.L10nFormat("勾选剔除大于等于单位缺陷数，控制图规则{0}的标准值与M必填", item.Code);
            }
        }
    }
}
