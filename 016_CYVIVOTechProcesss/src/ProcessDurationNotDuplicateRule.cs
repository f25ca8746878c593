/*
 * Validation rule that rejects a ProcessDuration when another record has the same process id and
 * product id, so each process and product pair appears once; failures get a localized error
 * message.
 */
using CYVIVO.Domain.Validation;

namespace CYVIVO.Tech.Processs
{
    /// <summary>
    /// 工序加工时长重复性验证规则
    /// </summary>
    [System.ComponentModel.DisplayName("工序加工时长重复性验证规则")]
    [System.ComponentModel.Description("工序加工时长重复性验证规则")]
    public class ProcessDurationNotDuplicateRule : NotDuplicateRule<ProcessDuration>
    {
        public ProcessDurationNotDuplicateRule()
        {
            Properties.Add(ProcessDuration.ProcessIdProperty);
            Properties.Add(ProcessDuration.ProductIdProperty);
            MessageBuilder = e => "已存在一条工序和产品都相同的记录，不能重复添加！".L10N();
        }
    }
}
