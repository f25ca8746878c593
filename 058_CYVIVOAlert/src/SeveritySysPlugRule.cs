/*
 * Validation rule that forbids duplicate SeveritySysPlug rows. The duplicate check compares
 * SeverityId and PushPlugId together, so one severity cannot list the same push plug twice as a
 * triggered task.
 */
namespace CYVIVO.Alert
{
    using System.ComponentModel;
    using CYVIVO.Common;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Services;

    /// <summary>
    /// 触发任务重复性验证规则
    /// </summary>
    [DisplayName("触发任务重复性验证规则")]
    [Description("相同严重程序，不可维护重复的触发任务")]
    public class SeveritySysPlugRule : NotDuplicateRule<SeveritySysPlug>
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public SeveritySysPlugRule()
        {
            Properties.Add(SeveritySysPlug.SeverityIdProperty);
            Properties.Add(SeveritySysPlug.PushPlugIdProperty);
        }
    }
}
