namespace CYVIVO.QMS.WorkFlow.AuditFailedList;

using CYVIVO.EventMessages;

/// <summary>
/// TaskId identifies the workflow task being answered. ProcessMode is nullable so a missing choice
/// can be rejected with a message.
/// </summary>
[Serializable]
public class ProcessModeDto
{
    /// <summary>
    /// 任务Id
    /// </summary>
    public double TaskId { get; set; }

    /// <summary>
    /// 处理方式
    /// </summary>
    public ProcessMode? ProcessMode { get; set; }

    /// <summary>
    /// 备注说明
    /// </summary>
    public string Memo { get; set; }
}
