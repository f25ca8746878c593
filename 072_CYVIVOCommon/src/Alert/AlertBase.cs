/*
 * Runs an alert plan: ExecuteRun wraps the subclass's Run and records each stage in one AlertLog,
 * saving it to the repository at start, on success and on failure. The constructor creates the log
 * and an AlertPlugContext, so subclasses can read Context and call AddLog from inside Run.
 */
using MimeKit;
using CYVIVO.Domain;
using CYVIVO.Logging;
using System;

namespace CYVIVO.Common.Alert
{
  /// <summary>
  /// 预警计划
  /// </summary>
  [Serializable]
  public abstract class AlertBase : IAlert
  {
    protected AlertBase()
    {
      log = new AlertLog();
      Context = new AlertPlugContext();
    }

    public AlertLog log { get; set; }
    public IContext Context { get; }

    public AlertResultBase ExecuteRun()
    {
      try
      {
        log.StartTime = DateTime.Now;
        log.State = AlertState.Start;
        // This save happens before Run, so a record in the Start state exists while Run is in
        // progress.
        SaveAlerLog(log);

        var result = Run();

        log.State = AlertState.Success;
        log.EndTime = DateTime.Now;
        SaveAlerLog(log);

        return result;
      }
      catch (Exception ex)
      {
        log.Error = ex.GetExceptionDetail();
        log.State = AlertState.Error;
        SaveAlerLog(log);
        // Failures do not propagate: the caller gets null and must check for it, and this path
        // does not set EndTime.
        return default(AlertResultBase);
      }
    }

    private void SaveAlerLog(AlertLog log)
    {
      try
      {
        log.UpdateDate = DateTime.Now;
        RepositoryFactory.Save(log);
      }
      catch (Exception ex)
      {
        // Save errors are only logged, so a failed save never interrupts the plan.
        LogManager.GetLogger("预警日志记录").Error(ex);
      }
    }

    public virtual void AddLog(string msg)
    {
      log.Message += msg;
      SaveAlerLog(log);
    }

    public abstract AlertResultBase Run();

    public virtual bool AlertResultProcess(AlertResultBase alretResult) { return true; }

    /// <summary>
    /// 创建发送邮件附件
    /// </summary>
    /// <param name="result"></param>
    /// <returns></returns>
    public virtual AttachmentCollection CreateEmailAttachments(AlertResultBase result)
    {
      BodyBuilder bodybulid = new BodyBuilder();
      return bodybulid.Attachments;
    }
  }
}
