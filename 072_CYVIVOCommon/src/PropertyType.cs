using CYVIVO.ObjectModel;

namespace CYVIVO.Common
{
  /// <summary>
  ///   属性类型。
  /// </summary>
  public enum PropertyType
  {
    /// <summary>
    ///   字符串。
    /// </summary>
    [Label("字符串")] String = 0,
    /// <summary>
    ///   小数
    /// </summary>
    [Label("小数")] Number = 1,
    /// <summary>
    ///   整数
    /// </summary>
    [Label("整数")] Integer = 2,
    /// <summary>
    ///   日期。
    /// </summary>
    [Label("日期")] Date = 3,
    /// <summary>
    ///   日期时间。
    /// </summary>
    [Label("日期时间")] DateTime = 4,
    /// <summary>
    ///   时间。
    /// </summary>
    [Label("时间")] Time = 5,
    /// <summary>
    ///   数据源。
    /// </summary>
    [Label("数据源")] ValueSource = 6
  }
}
