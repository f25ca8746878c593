
/*
 * Contract for alert plans; callers invoke ExecuteRun, which in AlertBase wraps the implementer's
 * Run with logging.
 */
namespace CYVIVO.Common.Alert
{
  /// <summary>
  /// 预警计划接口
  /// </summary>
  public interface IAlert
  {
    AlertLog log { get; set; }

    IContext Context { get; }

    AlertResultBase ExecuteRun();

    AlertResultBase Run();

    bool AlertResultProcess(AlertResultBase alretResult);

    void AddLog(string msg);
  }
}
