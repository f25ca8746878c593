/*
 * Supplies a sealed DataTemplate whose visual tree is a 12×12 "SwapHorizontal" icon from
 * IconManager, with the same resource fallback as IconManager.
 */
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 界面的常用图形
    /// </summary>
    public static class WpfCommonHelp
    {
        /// <summary>切换库存组织的图标的模板（图标 "SwapHorizontal"，按应用程序资源中的图标画）</summary>
        public static DataTemplate GetChangedInvOrg()
        {
            // A factory of the glyph type means each use of the template builds its own icon
            // control; one shared element could have only one parent.
            var template = new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(ChangedInvOrgGlyph)) };
            // Sealing freezes the template so it cannot be changed after it is returned.
            template.Seal();
            return template;
        }

        private class ChangedInvOrgGlyph : ContentControl
        {
            public ChangedInvOrgGlyph() { this.Content = Windows.IconManager.GetPackIcon("SwapHorizontal", 12, 12); }
        }
    }
}
