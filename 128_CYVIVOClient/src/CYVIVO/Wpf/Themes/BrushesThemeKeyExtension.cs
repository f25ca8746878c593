/*
 * Resource keys for theme brushes compare and hash by the enum value alone, so separate instances
 * naming the same brush find the same dictionary entry.
 */
using System.Reflection;
using System.Windows;

namespace CYVIVO.Wpf.Themes
{
    /// <summary>
    /// 主题画刷
    /// </summary>
    public enum BrushesThemeKeys
    {
        /// <summary>控件文字</summary>
        ControlText
    }

    /// <summary>
    /// 主题画刷的资源键：element.SetResourceReference(property, new BrushesThemeKeyExtension { ResourceKey = BrushesThemeKeys.ControlText })；
    /// 同一画刷的两个键相等，主题资源字典按它登记画刷。
    /// </summary>
    public class BrushesThemeKeyExtension : ResourceKey
    {
        public BrushesThemeKeys ResourceKey { get; set; }

        /// <summary>
        /// The owning assembly, which WPF uses to find the theme dictionary holding this key.
        /// </summary>
        public override Assembly Assembly => typeof(BrushesThemeKeyExtension).Assembly;

        public override bool Equals(object obj) => obj is BrushesThemeKeyExtension key && key.ResourceKey == this.ResourceKey;

        public override int GetHashCode() => this.ResourceKey.GetHashCode();
    }
}
