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
    [Label("否")] No = 0,

    /// <summary>同 Yes</summary>
    Y = Yes, YES = Yes, 是 = Yes, Is = Yes,
    /// <summary>同 No</summary>
    N = No, NO = No, 否 = No
  }
}
