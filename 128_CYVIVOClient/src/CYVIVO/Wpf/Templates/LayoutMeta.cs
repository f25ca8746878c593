/*
 * Names the control type that arranges a page; UITemplate.CreateUI creates it and casts it to both
 * ILayoutControl and FrameworkElement.
 */
using System;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 界面的布局：排放界面各部分的控件类型（一个实现 ILayoutControl 的 FrameworkElement）
    /// </summary>
    public class LayoutMeta
    {
        public LayoutMeta(Type layoutControlType)
        {
            this.LayoutControlType = layoutControlType ?? throw new ArgumentNullException(nameof(layoutControlType));
        }

        /// <summary>布局控件的类型</summary>
        public Type LayoutControlType { get; }
    }
}
