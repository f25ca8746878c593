/*
 * Carries who receives an alert notification and what is sent with it.
 */
using MimeKit;
using CYVIVO.Common.Employees;
using System;
using System.Collections.Generic;

namespace CYVIVO.Common.Alert
{
  /// <summary>
  /// 接收人参数。
  /// </summary>
  [Serializable]
  public class ReceiveParam
  {
    public ReceiveParam()
    {
      // Starts as an empty list with no public setter, so callers add employees to it instead of
      // replacing it.
      Employees = new List<Employee>();
    }
    public List<Employee> Employees { get; private set; }
    public string MessageTemplateJson { get; set; }
    public AttachmentCollection EmailAttachmentCollection { get; set; }
    public AlertLevel Level { get; set; }
    public bool IsAssignment { get; set; }
  }
}
