/*
 * Blocks deleting a monitor item while a manually input data row refers to it through
 * MonitorItemId; the localized message names the item's code and the manual data entry source.
 */
using CYVIVO.Domain.Validation;
using System.ComponentModel;

namespace CYVIVO.SPC.MonitorItems
{
    [DisplayName("NoReferencedRule验证规则")]
    [Description("监控项目已经被引用，不能删除")]
    public class UndeleteInvolveMonitorItem : NoReferencedRule<MonitorItem>
    {
        public UndeleteInvolveMonitorItem()
        {
            this.Properties.Add(CYVIVO.SPC.InputDatas.ManuallyInputData.MonitorItemIdProperty);
            this.MessageBuilder = (o, e) =>
            {
                var v = o as MonitorItem;
                return "监控项目[{0}]已经被[{1}]引用，不能删除".L10nFormat(v.Code, "数据手工录入");
            };
        }
    }
}
