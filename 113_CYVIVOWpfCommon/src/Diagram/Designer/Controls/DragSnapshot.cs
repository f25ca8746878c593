/*
 * Holds an item and its position before (Old) and after a move, so the move can be undone or
 * redone.
 */
namespace CYVIVO.Wpf.Common.Diagram.Designer.Controls
{
    /// <summary>
    /// 一项移动前后的位置（撤销、重做移动时用）
    /// </summary>
    public class DragSnapshot
    {
        public DesignerItem Target { get; set; }

        public double Left { get; set; }

        public double Top { get; set; }

        public double OldLeft { get; set; }

        public double OldTop { get; set; }
    }
}
