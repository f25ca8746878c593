/*
 * Draws a plain rectangle block: a fill in its back colour and a silver outline over the same
 * bounds, and it draws nothing when no Graphics is given.
 */
using System.Drawing;

namespace CYVIVO.Gantt
{
    /// <summary>
    /// 图形区块。
    /// </summary>
    public class GraphicalBlock : ShapeBlock
    {
        public GraphicalBlock(int width, int height, Color backColor) : base(width, height, backColor, null, "", null)
        {
            // Bounds are reset at the origin after the base constructor, so a new block starts at
            // (0,0) until it is moved, for example by ChartLiner.AddBlock.
            Bounds =new Rectangle( new Point(0,0),new Size(width,height));
            BackColor = backColor;
            Title = "2222";
        }

        public override void DrawChart(Graphics g)
        {
            if (g == null) return;

            g.FillRectangle(new SolidBrush(BackColor), Bounds);
            g.DrawRectangle(new Pen(new SolidBrush(Color.Silver)), Bounds);
        }
    }
}
