using CYVIVO.ObjectModel;

namespace CYVIVO.Common
{
  /// <summary>
  ///   判定结果。
  /// </summary>
  public enum InspectionResult
  {
    /// <summary>
    ///   合格。
    /// </summary>
    [Label("合格")] Pass = 1,
    /// <summary>
    ///   不合格。
    /// </summary>
    [Label("不合格")] Fail = 2
  }
}
