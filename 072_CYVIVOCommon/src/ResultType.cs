using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.Common
{
  /// <summary>
  ///   结果枚举:通过、失败。
  /// </summary>
  [Flags]
  public enum ResultType
  {
    /// <summary>
    ///   通过。
    /// </summary>
    [Label("通过")] Pass = 1,
    /// <summary>
    ///   失败。
    /// </summary>
    [Label("失败")] Fail = 2,
    /// <summary>
    ///   自定义。
    /// </summary>
    [Label("自定义")] Custom = 4,
    /// <summary>
    ///   可选。
    /// </summary>
    [Label("可选")] Optional = 8,
    /// <summary>同 Pass</summary>
    Passed = Pass, Qualified = Pass,
    /// <summary>同 Fail</summary>
    Bad = Fail
  }
}
