/*
 * Lists how diagram content is sized to its target. Each member carries a Description attribute
 * holding display text.
 */
using System.ComponentModel;

namespace CYVIVO.Wpf.Common.Diagram.Designer
{
  /// <summary>
  /// 定义如何调整图像中的内容的大小以填充目标尺寸。
  /// </summary>
  public enum StretchMode
  {
    [Description("内容保持其原始大小")]
    None,
    [Description("调整内容大小以填充目标尺寸")]
    Fill,
    [Description("调整内容大小以填充目标尺寸")]
    Scale
  }
}
