/*
 * Alert severity from 1 to 3; Low is an alias that shares Gently's value 1.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Alert
{
  public enum AlertLevel
  {
    [Label("轻")] Gently = 1,

    [Label("中")] Mild = 2,

    [Label("高")] Grave = 3,

    /// <summary>同 Gently</summary>
    Low = Gently
  }
}
