/*
 * Holds an item with its size and location before (Old) and after a resize, for undoing or redoing
 * it.
 */
using System.Windows;

namespace CYVIVO.Wpf.Common.Diagram.Designer.Controls
{
    /// <summary>
    /// 一项改变大小前后的大小与位置（撤销、重做时用）
    /// </summary>
    public class ResizeSnapshop
    {
        public DesignerItem Target { get; set; }

        public Size Size { get; set; }

        public Point Location { get; set; }

        public Size OldSize { get; set; }

        public Point OldLocation { get; set; }
    }
}
