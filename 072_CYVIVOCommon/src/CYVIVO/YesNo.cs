using CYVIVO.ObjectModel;

namespace CYVIVO
{
  /// <summary>
  ///   是/否
  /// </summary>
  public enum YesNo
  {
    /// <summary>
    ///   是
    /// </summary>
    [Label("是")] Yes = 1,

    /// <summary>
    ///   否
    /// </summary>
    [Label("否")] No = 0
  }
}
