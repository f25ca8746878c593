/*
 * Draws a read-only diamond marker in place of the task bar its base class draws, filled with the
 * back colour and outlined in the border colour. The mouse-over overload draws the same shape.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CYVIVO.Gantt {
    /// <summary>
    /// 标志方块
    /// </summary>
    public class FlagBlock : ApTaskBlock {

        private const int w = 8;

        public PoBlock ParentBlock { get; set; }

        public FlagBlock(int width, int height, Color backColor, Color? borderColor
            , string text, Color? fontColor, Font textFont = null) :
            base(width, height, backColor, borderColor, text, fontColor, textFont) {
            this.IsReadonly = true;
        }

        public override void DrawChart(Graphics g, bool isMouseOver) {
            this.DrawChart(g);
        }

        public override void DrawChart(Graphics g) {
            var path = this.CreatePath();
            g.FillPath(new SolidBrush(BackColor), path);
            g.DrawPath(new Pen(BorderColor), path);
        }

        private GraphicsPath CreatePath() {
            var path = new GraphicsPath();
            int x3 = this.X + this.Width / 2;
            // The vertical centre comes from the parent row's top, so Parent must be set before
            // drawing. With X 100, Width 20, row top 40 and Height 16, the centre is (110, 48) and
            // the corners are (102,48), (110,40), (118,48) and (110,56).
            int y3 = this.Parent.Bounds.Y + this.Height / 2;

            Point p = new Point(x3 - FlagBlock.w, y3);
            Point p1 = new Point(x3, y3 - FlagBlock.w);
            Point p2 = new Point(x3 + FlagBlock.w, y3);
            Point p3 = new Point(x3, y3 + FlagBlock.w);

            path.AddLines(new Point[] { p, p1, p2, p3, p });

            return path;
        }

        public override void Clear() {
            this.ParentBlock = null;

            base.Clear();
        }
    }
}
