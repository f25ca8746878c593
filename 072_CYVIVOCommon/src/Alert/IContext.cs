/*
 * Shared state for an alert plan: its configuration and the data entity.
 */
using CYVIVO.Domain;

namespace CYVIVO.Common.Alert
{
  /// <summary>
  /// 上下文类型。
  /// </summary>
  public interface IContext
  {
    AlertConfig Config { get; set; }
    DataEntity Data { get; set; }
  }
}
