/*
 * Rejects a ProcessLine whose process id and line id match an existing record, so a line is
 * attached to a process at most once.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Tech.Processs
{
    /// <summary>
    /// 工序产线验证规则
    /// </summary>
    [System.ComponentModel.DisplayName("工序产线验证规则")]
    [System.ComponentModel.Description("该工序已存在该产线")]
    public class ProcessLineNotDuplicateRule : NotDuplicateRule<ProcessLine>
    {
        public ProcessLineNotDuplicateRule()
        {
            Properties.Add(ProcessLine.ProcessIdProperty);
            Properties.Add(ProcessLine.LineIdProperty);
            MessageBuilder = e => "已存在一条相同的记录，不能重复添加！".L10N();
        }
    }
}
