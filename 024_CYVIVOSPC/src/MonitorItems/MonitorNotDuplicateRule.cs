/*
 * Rejects a monitor item whose Name and MonitorItemName pair matches another item's, and reports
 * one fixed localized message; either value alone may repeat.
 */
using System.ComponentModel;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.SPC.MonitorItems
{
    [DisplayName("监控项目重复验证规则")]
    [Description("监控项目（名称+监控项目）组合不可重复验证")]
    public class MonitorNotDuplicateRule : NotDuplicateRule<MonitorItem>
    {
        public MonitorNotDuplicateRule()
        {
            this.Properties.Add(MonitorItem.NameProperty);
            this.Properties.Add(MonitorItem.MonitorItemNameProperty);

            this.MessageBuilder = e => "名称+监控项目须有唯一性".L10N();
        }
    }
}
