using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Algorithm
{
  /// <summary>
  ///   进制类型枚举。
  /// </summary>
  public enum SystemType
  {
    /// <summary>
    ///   十进制。
    /// </summary>
    [Label("十进制")] DEC = 0,

    /// <summary>
    ///   十六进制。
    /// </summary>
    [Label("十六进制")] HEX = 1,

    /// <summary>
    ///   三十二进制。
    /// </summary>
    [Label("三十二进制")] DUO = 2
  }
}
