using CYVIVO.ObjectModel;

namespace CYVIVO
{
  /// <summary>
  ///   默认
  /// </summary>
  public enum DefaultFlag
  {
    /// <summary>
    ///   默认
    /// </summary>
    [Label("默认")] Default = 1,

    /// <summary>
    ///   非默认
    /// </summary>
    [Label("非默认")] NonDefault = 0
  }
}
