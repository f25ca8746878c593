/*
 * A name/value pair sent to clients for each selectable process mode, where the name is the mode's
 * display label.
 */
namespace CYVIVO.QMS.WorkFlow.AuditFailedList;

using CYVIVO.EventMessages;

[Serializable]
public class SelectProcessValue
{
    public string Name { get; set; }

    public ProcessMode Value { get; set; }
}
