/*
 * Checks specification limits on measure-type monitor items only. At least one of the upper and
 * lower limits must be set, and when both are set the upper must exceed the lower, so 5 and 5, or
 * 4 and 5, break the rule. Counting-type items pass unchecked.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.SPC.MonitorItems
{
    [DisplayName("监控项目验证规则")]
    [Description("监控项目规格上下限设置验证规则")]
    public class MonitorItemLimitRule : EntityRule<MonitorItem>
    {
        protected override void Validate(Domain.IEntity entity, RuleArgs e)
        {
            var monitorItem = entity as MonitorItem;
            if (monitorItem.DataType == DataType.MeasureType && (monitorItem.LimitMax == null && monitorItem.LimitLow == null))
                e.BrokenDescription = "计量型监控项目{0}，[规格上限]、[规格下限]不可同时为空".L10nFormat(monitorItem.Code);

            if (monitorItem.DataType == DataType.MeasureType && (monitorItem.LimitMax != null && monitorItem.LimitLow != null)
                && monitorItem.LimitMax <= monitorItem.LimitLow)
                e.BrokenDescription = "计量型监控项目{0}，[规格上限]必须大于[规格下限]".L10nFormat(monitorItem.Code);
        }
    }
}
